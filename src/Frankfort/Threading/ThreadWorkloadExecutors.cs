/*
 * Callback signatures for the background work helper: the public ones report a finished workload,
 * package, worker or scheduler batch and wrap dispatched single-argument calls.
 */
namespace Frankfort.Threading
{
	public delegate void MultithreadedWorkloadComplete<T>(T[] objects);
	public delegate void MultithreadedWorkloadPackageComplete<T>(T[] objects, int packageCount, int totalPackagesInWorkload);
	public delegate void ThreadedWorkCompleteEvent(IThreadWorkerObject obj);
	public delegate void ThreadDispatchDelegateArg(object arg);
	public delegate object ThreadDispatchDelegateArgReturn(object arg);
	public delegate void ThreadPoolSchedulerEvent(IThreadWorkerObject[] workers);
}

namespace Frankfort.Threading.Internal
{
	/// <summary>
	/// Per-item executor forms, with or without the item index and an extra argument.
	/// </summary>
	public delegate void ThreadWorkloadExecutorArgIndexed<T>(T obj, int index, object arg);
	public delegate void ThreadWorkloadExecutorArg<T>(T obj, object arg);
	public delegate void ThreadWorkloadExecutorIndexed<T>(T obj, int index);
	public delegate void ThreadWorkloadExecutor<T>(T obj);
}
