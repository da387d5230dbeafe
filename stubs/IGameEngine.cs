// Stand-in for the host game's engine interface: ui.init takes one and only stores it.
namespace Jalvaro.WPFC.Engine.GameLogic
{
	public interface IGameEngine
	{
	}
}
