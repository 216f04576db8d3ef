/*
 * Finishes the action when the selected condition holds: the owner's y is at or below the value, a
 * LandForm-tagged ancestor's y is at or below the value, or the time since entry reaches the
 * value. The check runs on entry and on every update. The landform is looked for on the owner's
 * parent, then on its grandparent, and is cached once found.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
    [Tooltip("Npc Action Start Check")]
	public class CartonConditionCheck : FsmStateAction
	{
		public FsmOwnerDefault gameObject;
		public CartonActionEnums.ActionCheckCondition _ConditionType;
		public FsmFloat _ConditionValue;

        Transform ownerTransform;
        float timer = 0;
        Transform landformTransform;
		
		public override void OnEnter()
		{
            timer = 0;
			// The owner is resolved again on every entry, and the timer is zeroed so the time
			// condition counts from this entry.
			ownerTransform = Fsm.GetOwnerDefaultTarget(gameObject).transform;
			
			// The entry check already adds one deltaTime for the time condition, so a value of 0
			// finishes immediately.
			DoStartCondition();
		}
		public override void Reset()
		{
			gameObject = null;
			_ConditionType = CartonActionEnums.ActionCheckCondition.position_Y;
			_ConditionValue = 0f;

            ownerTransform = null;
            landformTransform = null;
            timer = 0;
        }
		
		public override void OnUpdate()
		{
			DoStartCondition();
		}
		void DoStartCondition()
		{
			if( _ConditionType == CartonActionEnums.ActionCheckCondition.position_Y )
			{
				if( ownerTransform.position.y <= _ConditionValue.Value)
				{
					Finish();
					return;
				}
			}
			if( _ConditionType == CartonActionEnums.ActionCheckCondition.landform_Position_Y )
			{
                getLandformParent();
                // If no tagged ancestor has been found yet, the lookup is retried on every update,
                // and the condition cannot be met until one is.
                if (landformTransform != null && landformTransform.position.y <= _ConditionValue.Value)
                {
					Finish();
					return;
				}
			}
            if (_ConditionType == CartonActionEnums.ActionCheckCondition.time)
            {
                // Example: a value of 2 at 60 fps finishes after about 120 frames of accumulated
                // deltaTime.
                timer += Time.deltaTime;
                if (timer >= _ConditionValue.Value)
                {
                    Finish();
                    return;
                }
            }
        }
        void getLandformParent()
        {
            // OnEnter does not clear the cached landform, only Reset does, so a later entry reuses
            // the one found earlier.
            if (landformTransform != null) return;
            // The owner's parent is read directly, so the owner must have a parent. Only the
            // parent and the grandparent are tested.
            if (ownerTransform.parent.CompareTag(c_gameTag.LandForm))
            {
                landformTransform = ownerTransform.parent;
            }
            else
            {
                Transform t = ownerTransform.parent;
                if(t.parent && t.parent.CompareTag(c_gameTag.LandForm))
                {
                    landformTransform = t.parent;
                }
            }
        }
	}
}
