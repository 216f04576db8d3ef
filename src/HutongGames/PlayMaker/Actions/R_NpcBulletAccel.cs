/*
 * Passes one set of acceleration settings to each listed bullet manager on entry, then finishes.
 * AccelData carries the apply type, the curve type, the duration and the added speed.
 */
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Settings packet handed to R_BulletManager.setAccelData. Clear zeroes only the time and the speed
/// and leaves both type fields as they are.
/// </summary>
public class AccelData
{
    public CartonActionEnums.ApplyTimeType applyType;
    public curveType applyAccelType;
    public float applyTime;
    public float addSpeed;

    public void Clear()
    {
        applyTime = 0;
        addSpeed = 0;
    }

}



namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
	public class CartonNpcBulletAccel : FsmStateAction
	{
		public FsmObject[] bulletMgrs;
        public CartonActionEnums.ApplyTimeType applyType;
        public curveType  applyAccelType;
        public FsmFloat applyTime;
        public FsmFloat addSpeed;
		
		public override void Reset()
		{
			bulletMgrs = new FsmObject[0];
			applyTime = null;
			addSpeed = null;
		}
		
		public override void OnEnter()
		{
            DoApplyAccel();
			Finish();
		}
		
		void DoApplyAccel()
		{
			
			for( int i = 0; i< bulletMgrs.Length; i++ )
			{
				// A new AccelData is built for each manager, so no two managers hold the same
				// instance.
				AccelData accelData = new AccelData();
                accelData.applyType = applyType;
                accelData.applyAccelType = applyAccelType;
				accelData.applyTime = applyTime.Value;
				accelData.addSpeed = addSpeed.Value;

				// Each entry must hold an R_BulletManager, because the cast yields null for any
				// other object.
				R_BulletManager mgr = bulletMgrs[i].Value as R_BulletManager;
				mgr.setAccelData(accelData);
			}
		}
	}
}
