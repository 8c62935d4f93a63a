// Which part of a ship a hit damages.
public enum hpType { hull, sail, crew, bow }
