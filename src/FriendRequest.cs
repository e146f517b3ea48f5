/// <summary>
/// One friend request, sent or received, as GameManager keeps it in its lists.
/// </summary>
public class FriendRequest
{
	internal string id;

	internal string senderId;

	internal string senderName;

	internal string senderGangId;

	internal string receiverId;

	internal string message;
}
