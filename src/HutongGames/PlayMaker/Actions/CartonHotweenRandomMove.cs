/*
 * Moves the owner by a random x,y offset within the given ranges, tweening over tweenTime with
 * DOTween's DOMove. The action finishes only from the tween's completion callback, so it stays
 * active while the move runs. The owner transform is resolved on each entry.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using Holoville.HOTween;
using Holoville.HOTween.Path;
using DG.Tweening;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
	[Tooltip("Npc Hotween Move Pattern")]
	public class CartonHotweenRandomMove : FsmStateAction
	{
		public FsmOwnerDefault gameObject;
		public FsmFloat targetXMin;
		public FsmFloat targetXMax;
		public FsmFloat targetYMin;
		public FsmFloat targetYMax;
		public FsmFloat tweenTime;
		public Holoville.HOTween.EaseType tweenEaseType;

		Transform ownerTransform;
		
		public override void OnEnter()
		{
			ownerTransform = Fsm.GetOwnerDefaultTarget(gameObject).transform;
			
			DoMoveNextPosition();
		}
		public override void Reset()
		{
			gameObject = null;
			targetXMin = 0f;
			targetXMax = 0f;
			targetYMin = 0f;
			targetYMax = 0f;
			tweenTime = 0f;
			tweenEaseType = Holoville.HOTween.EaseType.Linear;
			ownerTransform = null;
		}
		void DoMoveNextPosition()
		{
			// Example: an X range of -1 to 1 with the owner at x 3 gives a target x anywhere from
			// 2 to 4.
			float nextPositionX = UnityEngine.Random.Range(targetXMin.Value,targetXMax.Value);	
			float nextPositionY = UnityEngine.Random.Range(targetYMin.Value, targetYMax.Value);
			
			Vector3 nextPositionPath = new Vector3( nextPositionX, nextPositionY);
			// The offset is relative to the current position. Its z is 0, so the owner keeps its
			// z.
			nextPositionPath += ownerTransform.position;
			
			
			
			DoPath(tweenTime.Value, nextPositionPath, tweenEaseType);
		}
		void DoPath(float time, Vector3 pos, Holoville.HOTween.EaseType _easyType)
		{
			// Finish is deferred to OnComplete, so the state waits for the tween to end before
			// moving on.
			ownerTransform.DOMove(pos, time).OnComplete( PathComplete);
		}
		void PathComplete()
		{
			Finish();
		}
	}
}
