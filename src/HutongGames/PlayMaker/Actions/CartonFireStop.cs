/*
 * Sends StopOrder to each bullet manager in the list on entry, then finishes in the same frame.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
    [Tooltip("Npc BulletManager Fire Stop")]
	public class CartonFireStop : FsmStateAction
	{
		public FsmObject[] bulletMgrs;
		
		public override void Reset()
		{
			bulletMgrs = new FsmObject[0];
		}
		
		public override void OnEnter()
		{
			DoStopOrder();
			Finish();
		}
		
		void DoStopOrder()
		{
			for( int i = 0; i< bulletMgrs.Length; i++ )
            {
				// Each entry must hold an R_BulletManager, because the cast yields null for any
				// other object.
				R_BulletManager mgr = bulletMgrs[i].Value as R_BulletManager;
				mgr.StopOrder();
			}
		}
	}
}
