/*
 * Runs coroutine-style tasks as a stack and steps only the top enumerator on each Execute. Tasks
 * pushed during a step are stacked above the stepped task once it yields or ends. An enumerator it
 * yields goes above those, so nested work finishes before its parent resumes.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// タスクの実行とプッシュを制御するスタック
/// </summary>
/// 
public class TaskStack
{
	private List<IEnumerator> l_stack = new List<IEnumerator>();
	private List<IEnumerator[]> l_request = new List<IEnumerator[]>();

	public void Init(IEnumerator firstTask)
	{
		// The endless blank task at the bottom means Execute never finds the stack empty once Init
		// has run.
		l_stack.Add(BlankTask());
		l_stack.Add(firstTask);
	}

	public void Push(params IEnumerator[] newTaskList)
	{
		// 新規タスクをpushされた順経過する
		System.Array.Reverse(newTaskList);
		// Reversal makes the first argument run first: Push(a, b) stacks b and then a, leaving a
		// on top.
		l_request.Add(newTaskList);
	}

	public void Execute()
	{                
		IEnumerator task = l_stack[l_stack.Count - 1];
		l_stack.RemoveAt(l_stack.Count - 1);

		if (task.MoveNext())
		{
			object item = task.Current;
			l_stack.Add(task);
		
			foreach (IEnumerator[] list in l_request)
			{
				l_stack.AddRange(list);  
			}
			
			// A yielded IEnumerator is pushed above any pushed tasks, so it runs to completion
			// before them.
			if (item != null && typeof(IEnumerator).IsAssignableFrom(item.GetType()))
			{
				l_stack.Add((IEnumerator)item);
			}
		}
		else 
		{
			foreach (IEnumerator[] list in l_request)
			{
				l_stack.AddRange(list);  
			}
		}

		l_request.Clear();
	}
	
	private IEnumerator BlankTask()
	{
		while (true)
		{
			yield return 0;
		}
	}
}
