/// <summary>
/// Plain record of one player's ids, name, avatar URL and whether the player is a bot, all set by
/// the constructor.
/// </summary>
public class PlayerData {
    
        public int pId;
        public string npId;
        public string name;
        public string avatarUrl;

        public bool isBot;

        public PlayerData(int pId, string npId, string name, string avatarUrl, bool isBot)
        {   
            this.pId = pId;
            this.npId = npId;
            this.name = name;

            this.avatarUrl = avatarUrl;
            this.isBot = isBot;
        }
    }
