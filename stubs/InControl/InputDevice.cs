// Stand-in for InControl's InputDevice: the stand-in has no game pads; bindings read the
// keyboard and mouse and are passed no device.
namespace InControl {
	public class InputDevice {
	}
}
