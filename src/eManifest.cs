// What a Manifest describes.
public enum eManifest { ship, building }
