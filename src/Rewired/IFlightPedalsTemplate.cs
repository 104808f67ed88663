namespace Rewired
{
	/// <summary>
	/// FlightPedals Controller Template.
	/// You are free to extend this template to add convenience methods for accessing elements.
	/// </summary>
	public interface IFlightPedalsTemplate : IControllerTemplate
	{
		#region Elements

		/// <summary>
		/// Left Pedal
		/// </summary>
		IControllerTemplateAxis leftPedal { get; }

		/// <summary>
		/// Right Pedal
		/// </summary>
		IControllerTemplateAxis rightPedal { get; }

		/// <summary>
		/// Slide
		/// </summary>
		IControllerTemplateAxis slide { get; }

		#endregion
	}
}
