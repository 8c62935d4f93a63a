/// <summary>
/// Builds a repeatable location name from an index by pairing a prefix and a place, each chosen by
/// the index modulo its list length.
/// </summary>
[System.Serializable]
public class LocationNameGenerator : UnityEngine.MonoBehaviour {
    [System.NonSerialized]
    public static string[] prefixes = new string[]{"Dark", "Pirate's", "Cursed", "Smuggler's", "Dead", "King's", "Shark's", "Mermaid's", "Corsair's", "Buccaneer", "Privateers'", "Dead Man's", "Jolly Roger's", "Devil's", "Crimson", "Bloody", "Cutthroats'", "Turtle", "Davy Jones's", "Prince's", "Crooked", "Blue", "Lucifer", "Angel", "St. Mary's", "Dolphin's", "St. Bartholomew's", "Barracuda", "Tortoise", "Hammerhead's", "Marlin", "Hangman's", "Orca", "Saber"};
    [System.NonSerialized]
    public static string[] places = new string[]{"Beach", "Island", "Reef", "Passage", "Cape", "Shore", "Atoll", "Haven", "Refuge", "Retreat", "Coast", "Archipelago", "Channel", "Lagoon", "Depths", "Cay", "Bay", "Gulf", "Shoal", "Shallows", "Cove", "Strait", "Isle", "Narrows", "Islet"};
    public static string Get (int i){
        int a;
        int b;
        // The lists hold 34 prefixes and 25 places, so names repeat every 850 indices; index 40
        // gives prefixes[6] and places[15], "Shark's Cay".
        a = i % prefixes.Length;
        b = i % places.Length;
        return prefixes[a] + " " + places[b];
    }
}
