// Stand-in for PlayMaker (HutongGames.PlayMaker): the action base, the FSM and its attributes.
// A plain replacement written from the game's actions, not PlayMaker's code. Running an action
// (OnEnter, then OnUpdate each frame until Finished) is the host's part.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>The state machine an action runs in; Owner is the GameObject that carries it.</summary>
	public class Fsm
	{
		public GameObject Owner;

		public Fsm() { }

		/// <summary>The owner, or the GameObject named by the FsmOwnerDefault (null means the owner).</summary>
		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner) return Owner;
			return ownerDefault.GameObject != null ? ownerDefault.GameObject.Value : null;
		}
	}

	public abstract class FsmStateAction
	{
		public Fsm Fsm;
		public bool Finished;

		public GameObject Owner
		{
			get { return Fsm != null ? Fsm.Owner : null; }
			set { if (Fsm == null) Fsm = new Fsm(); Fsm.Owner = value; }
		}

		/// <summary>Marks the action done; the state stops updating it.</summary>
		public void Finish() { Finished = true; }

		public virtual void Reset() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ActionCategoryAttribute : Attribute
	{
		public ActionCategoryAttribute(string category) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string text) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RequiredFieldAttribute : Attribute { }
}

/// <summary>A saved FSM asset (PlayMaker keeps it in the global namespace); the game only names its type.</summary>
public class FsmTemplate : UnityEngine.ScriptableObject
{
}
