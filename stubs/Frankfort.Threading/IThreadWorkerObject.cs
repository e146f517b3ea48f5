// Stand-in for the threading helper plug-in's Frankfort.Threading.IThreadWorkerObject: the type of a
// worker object named by the callback signatures in src/Frankfort/Threading (no member is used).
namespace Frankfort.Threading
{
	public interface IThreadWorkerObject
	{
	}
}
