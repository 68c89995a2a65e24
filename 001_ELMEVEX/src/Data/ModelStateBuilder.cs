using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using ELMEVEX.Reflection;

namespace ELMEVEX.Data
{
	/// <summary>
	/// Builds complete model state from multiple individual data states.
	/// </summary>
	public class ModelStateBuilder
	{
		// ---------------------------------------
		#region Fields Declaration             .
		
		/// <summary>
		/// Contains collected data states
		/// </summary>
		private List<IDataState> m_dataStates = new List<IDataState>();

		#endregion // Fields Declaration
		// ---------------------------------------
		#region Properties Implementation      .

		/// <summary>
		/// Gets the result state type of this builder.
		/// </summary>
		public DataStateType State { get; private set; }
		
		#endregion // Properties Implementation
		// ---------------------------------------
		#region Public Methods                 .

		/// <summary>
		/// Creates model state from current collection of data states.
		/// </summary>
		/// <returns>Returns result model state</returns>
		public ModelState CreateModelState() {
			// A builder still at None returns the shared Empty instance, so entries with a None
			// state are dropped.
			if (State == DataStateType.None)
				return ModelState.Empty;
			// The builder's own list is passed without copying, so states added to this builder
			// later also appear in the returned model state.
			return new ModelState(State, m_dataStates);
		}

		/// <summary>
		/// Adds specified error state to data states collection.
		/// </summary>
		/// <param name="data">Specifies the data object for which error exists.</param>
		/// <param name="member">Specifies the data object member for which error exists.</param>
		/// <param name="message">Specifies the error message for which state exists.</param>
		/// <returns>Returns created data state.</returns>
		public IDataState AddError(Object data, String member, String message) {
			// The AddError, AddInformation and AddWarning overloads only fix the state type and
			// forward to Add.
			return this.Add(DataStateType.Error, data, member, message);
		}

		/// <summary>
		/// Adds specified error state to data states collection.
		/// </summary>
		/// <param name="data">Specifies the data object for which error exists.</param>
		/// <param name="memberSelector">Specifies the selector expression that selects object property.</param>
		/// <param name="message">Specifies the error message for which state exists.</param>
		/// <returns>Returns created data state.</returns>
		public IDataState AddError<T>(T data, Expression<Func<T, Object>> memberSelector, String message) {
			// The member name is obtained from the selector through Property.Name before the state
			// is made.
			return this.Add(DataStateType.Error, data, Property.Name(memberSelector), message);
		}

		/// <summary>
		/// Adds specified error state to data states collection.
		/// </summary>
		/// <param name="data">Specifies the data object for which error exists.</param>
		/// <param name="members">Specifies the data object members for which error exists.</param>
		/// <param name="message">Specifies the error message for which state exists.</param>
		/// <returns>Returns created data state.</returns>
		public IDataState AddError(Object data, IEnumerable<String> members, String message) {
			return this.Add(DataStateType.Error, data, members, message);
		}

		/// <summary>
		/// Adds specified information state to data states collection.
		/// </summary>
		/// <param name="data">Specifies the data object for which information exists.</param>
		/// <param name="member">Specifies the data object member for which information exists.</param>
		/// <param name="message">Specifies the information message for which state exists.</param>
		/// <returns>Returns created data state.</returns>
		public IDataState AddInformation(Object data, String member, String message) {
			return this.Add(DataStateType.Information, data, member, message);
		}

		/// <summary>
		/// Adds specified information state to data states collection.
		/// </summary>
		/// <param name="data">Specifies the data object for which information exists.</param>
		/// <param name="memberSelector">Specifies the selector expression that selects object property.</param>
		/// <param name="message">Specifies the information message for which state exists.</param>
		/// <returns>Returns created data state.</returns>
		public IDataState AddInformation<T>(T data, Expression<Func<T, Object>> memberSelector, String message) {
			return this.Add(DataStateType.Information, data, Property.Name(memberSelector), message);
		}

		/// <summary>
		/// Adds specified information state to data states collection.
		/// </summary>
		/// <param name="data">Specifies the data object for which information exists.</param>
		/// <param name="members">Specifies the data object members for which information exists.</param>
		/// <param name="message">Specifies the information message for which state exists.</param>
		/// <returns>Returns created data state.</returns>
		public IDataState AddInformation(Object data, IEnumerable<String> members, String message) {
			return this.Add(DataStateType.Information, data, members, message);
		}

		/// <summary>
		/// Adds specified warning state to data states collection.
		/// </summary>
		/// <param name="data">Specifies the data object for which warning exists.</param>
		/// <param name="member">Specifies the data object member for which warning exists.</param>
		/// <param name="message">Specifies the warning message for which state exists.</param>
		/// <returns>Returns created data state.</returns>
		public IDataState AddWarning(Object data, String member, String message) {
			return this.Add(DataStateType.Warning, data, member, message);
		}

		/// <summary>
		/// Adds specified warning state to data states collection.
		/// </summary>
		/// <param name="data">Specifies the data object for which warning exists.</param>
		/// <param name="memberSelector">Specifies the selector expression that selects object property.</param>
		/// <param name="message">Specifies the warning message for which state exists.</param>
		/// <returns>Returns created data state.</returns>
		public IDataState AddWarning<T>(T data, Expression<Func<T, Object>> memberSelector, String message) {
			return this.Add(DataStateType.Warning, data, Property.Name(memberSelector), message);
		}

		/// <summary>
		/// Adds specified warning state to data states collection.
		/// </summary>
		/// <param name="data">Specifies the data object for which warning exists.</param>
		/// <param name="members">Specifies the data object members for which warning exists.</param>
		/// <param name="message">Specifies the warning message for which state exists.</param>
		/// <returns>Returns created data state.</returns>
		public IDataState AddWarning(Object data, IEnumerable<String> members, String message) {
			return this.Add(DataStateType.Warning, data, members, message);
		}

		/// <summary>
		/// Adds specified state to data states collection.
		/// </summary>
		/// <param name="state">Specifies the state type of this data entry.</param>
		/// <param name="data">Specifies the data object for which data state entry exists.</param>
		/// <param name="member">Specifies the data object member for which data state entry exists.</param>
		/// <param name="message">Specifies the message message for which state exists.</param>
		/// <returns>Returns created data state.</returns>
		public IDataState Add(DataStateType state, Object data, String member, String message) {
			// A null or empty member name gives a state with no members.
			return this.AddInner(new DataState(state, data, member, message));
		}

		/// <summary>
		/// Adds specified error state to data states collection.
		/// </summary>
		/// <param name="state">Specifies the state type of this data entry.</param>
		/// <param name="data">Specifies the data object for which error exists.</param>
		/// <param name="memberSelector">Specifies the selector expression that selects object property.</param>
		/// <param name="message">Specifies the error message for which state exists.</param>
		/// <returns>Returns created data state.</returns>
		public IDataState Add<T>(DataStateType state, T data, Expression<Func<T, Object>> memberSelector, String message) {
			return this.AddInner(new DataState(state, data, Property.Name(memberSelector), message));
		}

		/// <summary>
		/// Adds specified state to data states collection.
		/// </summary>
		/// <param name="state">Specifies the state type of this data entry.</param>
		/// <param name="data">Specifies the data object for which data state entry exists.</param>
		/// <param name="members">Specifies the data object members for which data state entry exists.</param>
		/// <param name="message">Specifies the message message for which state exists.</param>
		/// <returns>Returns created data state.</returns>
		public IDataState Add(DataStateType state, Object data, IEnumerable<String> members, String message) {
			return this.AddInner(new DataState(state, data, members, message));
		}

		/// <summary>
		/// Adds specified state to data states collection.
		/// </summary>
		/// <param name="parent">Specifies the parent data model for which child state is being added.</param>
		/// <param name="state">Specifies the state type of this data entry.</param>
		/// <param name="data">Specifies the data object for which data state entry exists.</param>
		/// <param name="member">Specifies the data object member for which data state entry exists.</param>
		/// <param name="message">Specifies the message message for which state exists.</param>
		/// <returns>Returns created data state.</returns>
		public IDataState Add(IDataState parent, DataStateType state, Object data, String member, String message) {
			// The parent is stored as given; GetChildStates finds this state through it.
			return this.AddInner(new DataState(parent, state, data, member, message));
		}

		/// <summary>
		/// Adds specified state to data states collection.
		/// </summary>
		/// <param name="parent">Specifies the parent data model for which child state is being added.</param>
		/// <param name="state">Specifies the state type of this data entry.</param>
		/// <param name="data">Specifies the data object for which error exists.</param>
		/// <param name="memberSelector">Specifies the selector expression that selects object property.</param>
		/// <param name="message">Specifies the error message for which state exists.</param>
		/// <returns>Returns created data state.</returns>
		public IDataState Add<T>(IDataState parent, DataStateType state, T data, Expression<Func<T, Object>> memberSelector, String message) {
			return this.AddInner(new DataState(parent, state, data, Property.Name(memberSelector), message));
		}

		/// <summary>
		/// Adds specified state to data states collection.
		/// </summary>
		/// <param name="parent">Specifies the parent data model for which child state is being added.</param>
		/// <param name="state">Specifies the state type of this data entry.</param>
		/// <param name="data">Specifies the data object for which data state entry exists.</param>
		/// <param name="members">Specifies the data object members for which data state entry exists.</param>
		/// <param name="message">Specifies the message message for which state exists.</param>
		/// <returns>Returns created data state.</returns>
		public IDataState Add(IDataState parent, DataStateType state, Object data, IEnumerable<String> members, String message) {
			return this.AddInner(new DataState(parent, state, data, members, message));
		}

		/// <summary>
		/// INNER USE ONLY.<para/>
		/// Adds specified data state into collection and updates builder state.
		/// </summary>
		/// <param name="state">Specifies the state to add.</param>
		private IDataState AddInner(IDataState state) {
			//retrieve most severe state
			if (state.State > this.State) {
				// State only rises, so the builder keeps the most severe state added so far.
				this.State = state.State;
			}

			if (m_dataStates == null) {
				m_dataStates = new List<IDataState>();
			}

			//add it into collection
			this.m_dataStates.Add(state);
			// The added state is returned so it can serve as the parent for further Add calls.
			return state;
		}

		/// <summary>
		/// Adds all data states from specified model state to this builder.
		/// </summary>
		/// <param name="state">Specifies the model state to add its error state.</param>
		public void Add(ModelState state) {
			// A model state of None adds nothing, even if it carries None entries.
			if (state.State != DataStateType.None) {
				if (state.State > this.State) {
					this.State = state.State;
				}

				// Entries are added as the same instances, with their parents unchanged.
				foreach (IDataState newState in state.DataStates) {
					this.m_dataStates.Add(newState);
				}
			}
		}


		/// <summary>
		/// Adds all data states from specified model state to this builder under data model.
		/// </summary>
		/// <param name="childState">Specifies the model state to add its error state.</param>
		/// <param name="data">Specifies the data model object.</param>
		/// <param name="dataMember">Specifies the data model member.</param>
		public void Add(ModelState childState, Object data, String dataMember) {
			// A None child state adds nothing, not even the root entry.
			if (childState.State != DataStateType.None) {
				if (childState.State > this.State) {
					this.State = childState.State;
				}

				// A root entry with the child's state and an empty message stands for data and
				// dataMember. The child's top-level entries are placed beneath it.
				DataState rootState = new DataState(childState.State, data, dataMember, String.Empty);
				m_dataStates.Add(rootState);
				foreach (IDataState newState in childState.DataStates) {
					// Only entries without a parent are moved under the root, so any nesting
					// inside the child model state is kept. This sets Parent on the child's own
					// entries, which the child ModelState still holds.
					if (newState.Parent == null) {
						newState.Parent = rootState;
					}
					this.m_dataStates.Add(newState);
				}
			}
		}

		#endregion // Public Methods		
	}
}
