/*
 * A source reports a float value and a bool state, each read for one InputDevice.
 */
namespace InControl
{
	public interface InputControlSource
	{
		float GetValue( InputDevice inputDevice );

		bool GetState( InputDevice inputDevice );
	}
}
