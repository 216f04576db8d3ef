// Stand-in for PlayMaker's FSM variables (HutongGames.PlayMaker). A plain replacement written from
// the game's actions, not PlayMaker's code. Each holds a Value and converts from its raw type.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class NamedVariable
	{
		public string Name;
		/// <summary>Set when the field is meant to read an FSM variable.</summary>
		public bool UseVariable;
		/// <summary>Uses a variable but none is named: the action should skip it.</summary>
		public bool IsNone { get { return UseVariable && string.IsNullOrEmpty(Name); } }
	}

	public class FsmFloat : NamedVariable
	{
		public float Value;
		public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
	}

	public class FsmInt : NamedVariable
	{
		public int Value;
		public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
	}

	public class FsmBool : NamedVariable
	{
		public bool Value;
		public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
	}

	public class FsmGameObject : NamedVariable
	{
		public GameObject Value;
		public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
	}

	public class FsmObject : NamedVariable
	{
		public Object Value;
		public static implicit operator FsmObject(Object value) { return new FsmObject { Value = value }; }
	}

	public class FsmRect : NamedVariable
	{
		public Rect Value;
		public static implicit operator FsmRect(Rect value) { return new FsmRect { Value = value }; }
	}

	public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

	/// <summary>Which GameObject an action works on: the FSM's owner, or a given one.</summary>
	public class FsmOwnerDefault
	{
		public OwnerDefaultOption OwnerOption;
		public FsmGameObject GameObject;
	}
}
