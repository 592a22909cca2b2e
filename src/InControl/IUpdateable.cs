/*
 * Implementers receive Update calls carrying a ulong update tick and a float delta time.
 */
namespace InControl
{
	public interface IUpdateable
	{
		void Update( ulong updateTick, float deltaTime );
	}
}
