using System;

namespace ELMEVEX.Data
{
	/// <summary>
	/// Helper extensions for each <see cref="IValidatable"/>.
	/// </summary>
	public static class ValidatableExtensions
	{
		// ---------------------------------------
		#region Public Methods                 .

		/// <summary>
		/// Generic extension method that returns error state for specified validatable data model.
		/// </summary>
		/// <param name="data">Specifies the data model for which to build model state.</param>
		/// <param name="dataMember">Specifies the data model member for which to make error state.</param>
		/// <param name="message">Specifies the message for which to make error state.</param>
		/// <returns>Returns created data state error for specified validatable and message.</returns>
		public static DataState ModelStateError(this IValidatable data, String dataMember, String message) {
			// These helpers only create a state. It counts only once it is added to a builder or a
			// model state. A null or empty member gives a state with no members.
			return new DataState(DataStateType.Error, data, dataMember, message);
		}

		/// <summary>
		/// Generic extension method that returns error state for specified validatable data model.
		/// </summary>
		/// <param name="data">Specifies the data model for which to build model state.</param>
		/// <param name="dataMembers">Specifies the data models members for which to make error state.</param>
		/// <param name="message">Specifies the message for which to make error state.</param>
		/// <returns>Returns created data state error for specified validatable and message.</returns>
		public static DataState ModelStateError(this IValidatable data, String[] dataMembers, String message) {
			// A null array gives a state with no members.
			return new DataState(DataStateType.Error, data, dataMembers, message);
		}

		/// <summary>
		/// Generic extension method that returns warning state for specified validatable data model.
		/// </summary>
		/// <param name="data">Specifies the data model for which to build model state.</param>
		/// <param name="dataMember">Specifies the data model member for which to make warning state.</param>
		/// <param name="message">Specifies the message for which to make warning state.</param>
		/// <returns>Returns created data state warning for specified validatable and message.</returns>
		public static DataState ModelStateWarning(this IValidatable data, String dataMember, String message) {
			return new DataState(DataStateType.Warning, data, dataMember, message);
		}

		/// <summary>
		/// Generic extension method that returns warning state for specified validatable data model.
		/// </summary>
		/// <param name="data">Specifies the data model for which to build model state.</param>
		/// <param name="dataMembers">Specifies the data models members for which to make warning state.</param>
		/// <param name="message">Specifies the message for which to make warning state.</param>
		/// <returns>Returns created data state warning for specified validatable and message.</returns>
		public static DataState ModelStateWarning(this IValidatable data, String[] dataMembers, String message) {
			return new DataState(DataStateType.Warning, data, dataMembers, message);
		}

		/// <summary>
		/// Generic extension method that returns information state for specified validatable data model.
		/// </summary>
		/// <param name="data">Specifies the data model for which to build model state.</param>
		/// <param name="dataMember">Specifies the data model member for which to make information state.</param>
		/// <param name="message">Specifies the message for which to make information state.</param>
		/// <returns>Returns created data state questionary for specified validatable and message.</returns>
		public static DataState ModelStateInformation(this IValidatable data, String dataMember, String message) {
			return new DataState(DataStateType.Information, data, dataMember, message);
		}

		/// <summary>
		/// Generic extension method that returns information state for specified validatable data model.
		/// </summary>
		/// <param name="data">Specifies the data model for which to build model state.</param>
		/// <param name="dataMembers">Specifies the data models members for which to make information state.</param>
		/// <param name="message">Specifies the message for which to make information state.</param>
		/// <returns>Returns created data state questionary for specified validatable and message.</returns>
		public static DataState ModelStateInformation(this IValidatable data, String[] dataMembers, String message) {
			return new DataState(DataStateType.Information, data, dataMembers, message);
		}

		/// <summary>
		/// Generic extension method that returns none state for specified validatable data model.
		/// </summary>
		/// <param name="data">Specifies the data model for which to build model state.</param>
		/// <param name="dataMember">Specifies the data model member for which to make none state.</param>
		/// <param name="message">Specifies the message for which to make none state.</param>
		/// <returns>Returns created data state none for specified validatable and message.</returns>
		public static DataState ModelStateNone(this IValidatable data, String dataMember, String message) {
			// A None state never raises a model's overall state. It is therefore left out by
			// GetDescription and dropped by CreateModelState when nothing more severe is present.
			return new DataState(DataStateType.None, data, dataMember, message);
		}

		/// <summary>
		/// Generic extension method that returns none state for specified validatable data model.
		/// </summary>
		/// <param name="data">Specifies the data model for which to build model state.</param>
		/// <param name="dataMembers">Specifies the data models members for which to make none state.</param>
		/// <param name="message">Specifies the message for which to make none state.</param>
		/// <returns>Returns created data state none for specified validatable and message.</returns>
		public static DataState ModelStateNone(this IValidatable data, String[] dataMembers, String message) {
			return new DataState(DataStateType.None, data, dataMembers, message);
		}
		#endregion // Public Methods
	}
}
