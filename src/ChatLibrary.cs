/*
 * Copies the six inspector-filled ChatInfo arrays into one static table in Awake, so other code
 * can look up a chat entry by casting a ChatType to a row index and using the entry's position in
 * its array as the column.
 */
using UnityEngine;

[System.Serializable]
public class ChatInfo {
	public string text;
	public Texture texture;
	public Vector3 scale;
    public Vector3 baloonScale;
    public SoundEffect chatAudio;
}

public class ChatLibrary : MonoBehaviour {

    public static ChatLibrary instance;
	public static ChatInfo[,] library;

    public ChatInfo[] Hi;
    public ChatInfo[] Nice;
    public ChatInfo[] Thanks;
    public ChatInfo[] Sorry;
    public ChatInfo[] Ooops;
    public ChatInfo[] Rage;

	void Awake () 
	{
        instance = this;
	    // The table is a fixed 10 by 100 grid, so any of the arrays longer than 100 would throw
	    // here; slots with no entry stay null.
	    library = new ChatInfo[10,100];
        
	    for (int i = 0; i < Hi.Length; i++)
            library[(int)ChatType.Hi, i] = Hi[i];

        for (int i = 0; i < Nice.Length; i++)
            library[(int)ChatType.Nice, i] = Nice[i];

        for (int i = 0; i < Thanks.Length; i++)
            library[(int)ChatType.Thanks, i] = Thanks[i];

        for (int i = 0; i < Sorry.Length; i++)
            library[(int)ChatType.Sorry, i] = Sorry[i];

        for (int i = 0; i < Ooops.Length; i++)
            library[(int)ChatType.Ooops, i] = Ooops[i];

        for (int i = 0; i < Rage.Length; i++)
            library[(int)ChatType.Rage, i] = Rage[i];
    }
}
