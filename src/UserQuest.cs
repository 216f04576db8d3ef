/// <summary>
/// A quest's saved progress: its current step and accumulated value.
/// </summary>
[System.Serializable]
public class UserQuest {
	public	int		currentStep	= 1;
	public	int		questValue;
}

/// <summary>
/// A quest's runtime progress kept by the Recorder.
/// </summary>
public class ProgressQuest {
	public	int		id;
	public	int		step;
	public	int		value;
	/// <summary>Pending increment not yet applied by UpdateQuest.</summary>
	public	int		added;
	public	int		stepMaxValue;
	public	int		questMaxValue;
}
