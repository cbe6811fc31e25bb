/*
 * Checks the counter trigger in 3D and 2D mode: it counts each time its object is switched on, it
 * counts trigger entries of one valid collider, and it checks its own configuration. Entries
 * arrive as engine messages through SendMessage. The cases step one frame first, so the script has
 * had its Start message.
 */
using UnityEngine;
using Xunit;

public class CounterTriggerTests : SceneTest
{
	// An object with a trigger collider of the mode's kind, or without one.
	static GameObject Body(string name, bool is2D, bool collider = true, bool isTrigger = true)
	{
		// New objects begin active, so components added here get their first messages at once.
		GameObject o = new GameObject(name);
		if(collider && is2D) o.AddComponent<Collider2D>().isTrigger = isTrigger;
		else if(collider) o.AddComponent<Collider>().isTrigger = isTrigger;
		return o;
	}

	// Delivers a trigger entry of the given mode, as the engine's physics would.
	static void Enter(GameObject counter, GameObject by, bool in2D)
	{
		if(in2D) counter.SendMessage("OnTriggerEnter2D", by.GetComponent<Collider2D>());
		else counter.SendMessage("OnTriggerEnter", by.GetComponent<Collider>());
	}

	static at_CounterTrigger Counter(GameObject o, bool is2D, GameObject validCollider, GameObject activateOnComplete)
	{
		at_CounterTrigger counter = o.AddComponent<at_CounterTrigger>();
		counter.configureFor2D = is2D;
		counter.validCollider = validCollider;
		counter.activateOnComplete = activateOnComplete;
		counter.targetCount = 2;
		return counter;
	}

	[Fact]
	public void EachActivationCountsUntilTheTargetIsSwitchedOn()
	{
		GameObject target = Inactive("Target");
		GameObject o = Inactive("Counter");
		at_CounterTrigger counter = Counter(o, false, null, target);
		counter.countOnActivate = true;
		counter.targetCount = 3;
		// SetActive(true) does nothing on an object that is already active. Each round therefore
		// also checks that the counter switched its own object off again.
		for(int i = 0; i < 2; i++)
		{
			o.SetActive(true);
			Assert.False(o.activeSelf || target.activeSelf);
		}
		o.SetActive(true);
		Assert.True(target.activeSelf);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TriggerEntriesOfTheValidColliderCountInTheirMode(bool is2D)
	{
		GameObject target = Inactive("Target");
		GameObject o = Body("Counter", is2D), valid = Body("Valid", is2D), other = Body("Other", is2D);
		at_CounterTrigger counter = Counter(o, is2D, valid, target);
		Host.Step(0.25f);

		Enter(o, other, is2D);
		// Two entries are ignored: one from another body, and one from the valid body in the other
		// mode. The second sends a null collider, since the valid body carries no collider of that
		// kind.
		Enter(o, valid, !is2D);
		Enter(o, valid, is2D);
		Assert.False(target.activeSelf);
		Enter(o, valid, is2D);
		Assert.True(target.activeSelf);
		// Reaching the target does not disable the counter.
		Assert.True(counter.enabled);
	}

	[Theory]
	[InlineData("activateOnComplete", false)]
	[InlineData("validCollider", false)]
	[InlineData("validCollider", true)]
	[InlineData("collider", false)]
	[InlineData("collider", true)]
	[InlineData("isTrigger", false)]
	[InlineData("isTrigger", true)]
	public void MisconfiguredCounterLogsAnErrorAndDisables(string broken, bool is2D)
	{
		// Each case breaks one thing: no object to activate, a valid body without a collider, a
		// counter without a collider, or a counter collider that is not a trigger.
		GameObject o = Body("Counter", is2D, broken != "collider", broken != "isTrigger");
		GameObject valid = Body("Valid", is2D, broken != "validCollider");
		at_CounterTrigger counter = Counter(o, is2D, valid, broken == "activateOnComplete" ? null : Inactive("Target"));
		Host.Step(0.25f);
		Assert.False(counter.enabled);
		Assert.Contains(Debug.logged, line => line.StartsWith("Error"));
	}

	[Fact]
	public void TargetCountOfZeroIsResetToOneWithAWarning()
	{
		GameObject target = Inactive("Target");
		at_CounterTrigger counter = Counter(Body("Counter", false), false, null, target);
		counter.targetCount = 0;
		Host.Step(0.25f);
		Assert.Equal(1, counter.targetCount);
		Assert.Contains(Debug.logged, line => line.StartsWith("Warning"));
	}
}
