// Orders for ShipAI; the AI buttons of Ship_UI_AI_ShipLine send stay 0, escape 1, attack 2 (its button order).
public enum eAI { stay = 0, escape = 1, attack = 2, sailAway = 3, cargo = 4 }
