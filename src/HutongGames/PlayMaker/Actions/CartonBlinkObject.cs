/*
 * Makes a set of objects blink by flipping their renderers on and off every 0.2 seconds, then sets
 * them all to one final enabled state and finishes once the configured time has passed. OnEnter
 * gathers the renderers and restarts both timers. Each OnUpdate runs the blink step and then the
 * finish check.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
    [Tooltip("Npc Blink Object")]
	public class CartonBlinkObject : FsmStateAction
	{
		public FsmGameObject[] applyObjects;
		public FsmFloat applyTime;
		public FsmBool finishStateEnable;

        float finishTimer = 0;
        float blinkTimer = 0;
        /// <summary>
        /// Seconds between toggles. It is not an FSM parameter, and Reset leaves it unchanged.
        /// </summary>
        float blinkInterval = 0.2f;
		
		
		List<Renderer> rendererList;

		public override void OnEnter()
		{
			if (rendererList == null)
			{
				rendererList = new List<Renderer>();
			}
			// Clearing the list and zeroing the timers on every entry makes a re-entered state
			// start a fresh cycle with only the objects that are assigned now.
			rendererList.Clear();
			finishTimer = 0;
			blinkTimer = 0;

			for( int i = 0; i < applyObjects.Length; i++ )
			{
				if( applyObjects[i].Value == null ) continue;
				Renderer r = applyObjects[i].Value.renderer;
				rendererList.Add( r);
			}
		}
		
		public override void Reset()
		{
			//기본 값....
			applyObjects = null;
			applyTime = null;
			finishStateEnable = false;
            finishTimer = 0;
            blinkTimer = 0;
			rendererList = null;
		}
		
		public override void OnUpdate()
		{
			DoBlinkUpdate();
			CheckBlinkFinish();
		}
		
		void DoBlinkUpdate()
		{
			blinkTimer += Time.deltaTime;

			// The timer goes back to 0 rather than subtracting the interval, so leftover time is
			// dropped. At 60 fps (deltaTime about 0.0167), a toggle lands roughly every 12 frames.
			if( blinkInterval <= blinkTimer)
			{
				blinkTimer = 0;
				for( int i = 0; i < rendererList.Count; i++ )
				{
					rendererList[i].enabled =!rendererList[i].enabled;
				}
			}
		}
		
		
		void CheckBlinkFinish()
		{
			finishTimer += Time.deltaTime;
			
			// This runs after the blink step in the same frame, so the final enabled state
			// overrides any toggle made on the finishing frame.
			if( applyTime.Value <= finishTimer )
            {
				for( int i = 0; i < rendererList.Count; i++ )
				{
					rendererList[i].enabled = finishStateEnable.Value;
				}
				
				Finish();
			}
		}
	}
}
