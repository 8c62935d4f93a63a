// What the player ship is set up for.
public enum eShipMode { sail, guns, cargo }
