// The HUD's wheel through the start (host/): held with the pointer, it sets the rudder.
using System.IO;
using UnityEngine;
using Xunit;

public class WheelTests {
	[Fact]
	public void HoldingTheWheelRightOfCentreTurnsTheShipToStarboard() {
		TestGame.Start();
		TestGame.PlayToSea();
		EngineHost.Wait(1);
		Assert.False(MUI_data.Get(eCheck.gyroscope));
		Ship ship = ShipControl.GetShip();
		Host.Scenes.Click("Button_SailOn");
		Host.Scenes.Click("Button_SailOnBack");
		float heading = ship.transform.eulerAngles.y;

		Host.Scenes.Hold("Button_Wheel", 0.5f);
		EngineHost.Wait(3);
		Assert.InRange(ship.stern, 15, 19);				// half of the rudder, right of centre: to starboard
		Assert.InRange((ship.transform.eulerAngles.y - heading + 360) % 360, 10, 90);
		Host.Scenes.Run("release", TextWriter.Null);
		EngineHost.Wait(3);
		Assert.InRange(ship.stern, 0, 5);				// let go, it eases back
		Assert.Empty(EngineHost.Exceptions);
	}
}
