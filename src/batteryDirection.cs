// Cannon battery sides; the number indexes Ship.battery and the saved gun counts.
public enum batteryDirection { right = 0, left = 1, front = 2, back = 3 }
