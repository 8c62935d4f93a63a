// Music themes.
public enum MusicType { menu, exploration, battle }
