// Parties: 0 player, 1..5 nations, 6..14 pirate bands, 15 smugglers, 16..19 network players; tables hold 22 (Party.cs).
public enum eParty
{
	player = 0, british = 1, spain = 2, french = 3, denmark = 4, netherland = 5,
	pirate1 = 6, pirate2 = 7, pirate3 = 8, pirate4 = 9, pirate5 = 10, pirate6 = 11, pirate7 = 12, pirate8 = 13, pirate9 = 14,
	smugglers = 15, smuggler = smugglers,
	netPlayer1 = 16, netPlayer2 = 17, netPlayer3 = 18, netPlayer4 = 19,
	whiteFlag = 21,
	num = 22
}
