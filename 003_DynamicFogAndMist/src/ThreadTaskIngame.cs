using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs PerformTask on a worker thread; the owner polls Update every frame, which calls
/// TaskCompleted on the polling (main) thread once the worker has finished.
/// </summary>
public abstract class ThreadTaskIngame {

	private volatile bool isDone;
	private bool isCompleted;
	private Exception error;

	public abstract void PerformTask();

	public abstract void TaskCompleted();

	public void Start(){
		Thread thread = new Thread(Run);
		thread.IsBackground = true;
		thread.Start();
	}

	private void Run(){
		try {
			PerformTask();
		} catch(Exception e) {
			error = e;
		} finally {
			isDone = true;
		}
	}

	/// <summary>
	/// Returns false while the worker runs, then true (after TaskCompleted, which runs only once).
	/// </summary>
	public bool Update(){
		if(!isDone){
			return false;
		}
		if(!isCompleted){
			isCompleted = true;
			if(error != null){
				Debug.LogError(GetType().Name + " failed: " + error.Message);
			}
			TaskCompleted();
		}
		return true;
	}
}
