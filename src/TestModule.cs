using UnityEngine;

/// <summary>
/// Test helper of the makeStage scene: the stage level used when no stage was chosen.
/// </summary>
public class TestModule : MonoBehaviour
{
	static TestModule instance;
	public StageLevelInfo test_LevelInfo;

	public static TestModule In
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(TestModule)) as TestModule;
			}
			return instance;
		}
	}
}
