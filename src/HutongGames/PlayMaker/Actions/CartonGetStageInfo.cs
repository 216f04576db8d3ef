/*
 * Writes the current stage's level and difficulty into FSM ints on entry and finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
	[Tooltip("Npc Get Stage Info")]
	public class CartonGetStageInfo : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;
        public FsmInt level;
        public FsmInt diffcult;
		
		public override void Reset()
		{
			//기본 값....
			gameObject = null;
            level = null;
            diffcult = null;
		}
		
		public override void OnEnter()
		{
			DoGetInfo();
			
			Finish();
		}
		
		void DoGetInfo()
		{
            StageLevelInfo stage = SceneManager.getStageLevelInfo();
            // In the makeStage scene, when there is no stage info, the test module's level info is
            // used instead.
            if (stage == null && SceneManager.getSceneName() == SceneNames.makeStage)
            {
                stage = TestModule.In.test_LevelInfo;
            }

            
            // With no stage at all, level becomes 0 and difficulty becomes easy, stored as its int
            // value.
            level.Value = stage != null ? stage._level : 0;
            diffcult.Value = (int)(stage != null ? stage._difficulty : StageDifficulty.easy);
		}
		
		
	}
	
}
