/// <summary>
/// One friend request, sent or received, as GameManager keeps it in its lists.
/// </summary>
internal class FriendRequest
{
	internal string id;

	internal string senderId;

	internal string senderName;

	internal string senderGangId;

	internal string receiverId;

	internal string message;
}
