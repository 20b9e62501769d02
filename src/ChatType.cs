/// <summary>
/// Rows of the chat library; ChatBubbleClick.type and the Chat command carry the same numbers.
/// </summary>
public enum ChatType
{
	Hi = 0,
	Nice = 1,
	Thanks = 2,
	Sorry = 3,
	Ooops = 4,
	Rage = 5,
}
