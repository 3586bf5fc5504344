/*
 * Where the context-system event loggers (Defines.cs) write their lines.
 */
namespace GameFlowSystem
{
	public interface ILogSystem {
		void Log(string aMessage);
	}
}
