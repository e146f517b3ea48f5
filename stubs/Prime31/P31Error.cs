// Stand-in for the Prime31 plug-ins' Prime31.P31Error: an error from a plug-in call, with its message
// and the extra information the service sent (none here).
using System.Collections;

namespace Prime31
{
	public class P31Error
	{
		public string message { get; private set; }
		public Hashtable userInfo { get; private set; }

		public P31Error(string message)
		{
			this.message = message;
		}

		public override string ToString()
		{
			return message;
		}
	}
}
