using System.Collections;
using System.Collections.Generic;
using Xunit;

public class StartTests
{
	static IEnumerator Task(List<string> log, string name, IEnumerator child = null)
	{
		log.Add(name + "1");
		yield return (object)child ?? 0;
		log.Add(name + "2");
	}

	static IEnumerator Pushing(TaskStack stack, List<string> log)
	{
		stack.Push(Task(log, "a", Task(log, "child")), Task(log, "b"));
		return Task(log, "main");
	}

	[Fact]
	public void TaskStackRunsPushedTasksInOrderAndAYieldedTaskToItsEnd()
	{
		List<string> log = new List<string>();
		TaskStack stack = new TaskStack();
		stack.Init(Pushing(stack, log));
		for (int i = 0; i < 10; i++) {
			stack.Execute();
		}
		Assert.Equal(new[] { "main1", "a1", "child1", "child2", "a2", "b1", "b2", "main2" }, log);
	}
}
