using UnityEngine;

public enum ArtifactBonusType {
	ExpBonus,
	GoldBonus,
	ScoreBonus,
	COUNT,
}

/// <summary>
/// Bonus percentages of the equipped artifacts. Each artifact adds its grade in percent to the
/// bonus of its kind (item index modulo the kinds); a full set of artifacts of one kind adds that
/// kind's bonus once more as the set bonus.
/// </summary>
public class ArtifactManager : MonoBehaviour {
	private	float[]	_ability	= new float[(int)ArtifactBonusType.COUNT];
	private	float[]	_setAbility	= new float[(int)ArtifactBonusType.COUNT];

	public void setArtifactData(PlayerInventory[] artifacts, PlayerInventory[] weapons) {
		System.Array.Clear(_ability, 0, _ability.Length);
		System.Array.Clear(_setAbility, 0, _setAbility.Length);
		if (artifacts == null) {
			return;
		}

		int	setKind		= -1;
		int	setCount	= 0;
		foreach (PlayerInventory artifact in artifacts) {
			if (artifact == null) {
				continue;
			}
			int kind	= artifact.index % (int)ArtifactBonusType.COUNT;
			_ability[kind]	+= artifact.equipmentGrade;
			if (setKind < 0 || setKind == kind) {
				setKind	= kind;
				setCount++;
			}
		}

		if (setKind >= 0 && setCount == artifacts.Length) {
			_setAbility[setKind]	= _ability[setKind];
		}
	}

	public void getAbility(ArtifactBonusType type, out float value) {
		value	= _ability[(int)type];
	}

	public void getSetAbility(ArtifactBonusType type, out float value) {
		value	= _setAbility[(int)type];
	}
}
