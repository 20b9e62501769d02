/// <summary>
/// One network's slot in a rotation: its name, its percent share and its shows in the current
/// window.
/// </summary>
public class AdvertData {
	
	public int advertShowedTimes;
	public int advertPercent;
	public string advertNetworkName;
	
}
