using System.Collections.Generic;

/// <summary>
/// The chat's message queue keeps at most its maximum count of messages: the oldest go first.
/// </summary>
public partial class SocialHubChat
{
	private sealed partial class ChatMessageQueue
	{
		/// <summary>
		/// Sets the limit; null means no limit. Messages over the new limit are dropped, oldest first.
		/// </summary>
		private void SetMaxCount(int? count)
		{
			maxCount = count;
			Trim();
		}

		public new void Enqueue(ChatItem item)
		{
			base.Enqueue(item);
			Trim();
		}

		private void Trim()
		{
			if (!maxCount.HasValue)
				return;
			int max = System.Math.Max(0, maxCount.Value);
			while (Count > max)
				Dequeue();
		}
	}
}
