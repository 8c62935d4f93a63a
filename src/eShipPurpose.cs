// What a ship class is for (ShipDataElement sets it from the id).
public enum eShipPurpose { civil, military, premium, cargo }
