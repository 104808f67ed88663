// Replacement for the Rewired input package: empty controller template interfaces that IFlightPedalsTemplate builds on.
namespace Rewired
{
	public interface IControllerTemplate
	{
	}

	public interface IControllerTemplateAxis
	{
	}
}
