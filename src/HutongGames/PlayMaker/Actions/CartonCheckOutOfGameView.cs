/*
 * Finishes the action once the owner's x,y position leaves a given rectangle. The check runs on
 * entry and then on updates, but only after waitTime has built up. waitTime starts at 0, so the
 * check runs every frame until the owner is first seen inside the rectangle; after that it is
 * paced by checkInterval. The owner's transform is cached on the first check that finds it.
 */
using System;
using UnityEngine;



namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CARTON")]
    [Tooltip("Npc Check Out of GameView")]
    public class CartonCheckOutOfGameView : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        [RequiredField]
        public FsmRect rectangle;
        public FsmFloat checkInterval;

        /// <summary>
        /// Reset does not clear this, so the cached transform carries over between entries.
        /// </summary>
        private Transform ownerTransform = null;
        private float timer = 0;
        private float waitTime = 0;

        public override void Reset()
        {
            gameObject = null;
            rectangle = new FsmRect() { UseVariable = true };
            timer = 0;
            waitTime = 0;
        }

        public override void OnEnter()
        {
            DoCheckOutOfGameView();
        }
        
        public override void OnUpdate()
        {
            if (DoWaitCheckIntervalTime())
            {
                DoCheckOutOfGameView();
            }
        }
       
        bool DoWaitCheckIntervalTime()
        {
            timer += Time.deltaTime;
            // Example: with checkInterval 0.5, after an in-view check the timer must add up to at
            // least 0.5 s of deltaTime before the next check. It then resets to 0.
            if (timer < waitTime) return false;
            timer = 0;
            return true;
        }

        void DoCheckOutOfGameView()
        {
            if (ownerTransform == null)
            {
                GameObject owner = Fsm.GetOwnerDefaultTarget(gameObject);
                if (owner == null) return;
                ownerTransform = owner.transform;
            }

            // When the rectangle is None, which is Reset's default, no check is made and this
            // action never finishes here.
            if (rectangle.IsNone) return;
            bool checkCameraView;
            // Rect.Contains with a Vector3 tests only x and y. Points on the min edges count as
            // inside, and points on the max edges count as outside.
            checkCameraView = rectangle.Value.Contains(new Vector3(ownerTransform.position.x, ownerTransform.position.y));
            if (checkCameraView)
            {
                waitTime = checkInterval.Value;
            }
            else
            {
                Finish();
            }
        }
    }
}
