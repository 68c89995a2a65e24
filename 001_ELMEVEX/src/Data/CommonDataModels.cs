using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ELMEVEX.Utils;
using ELMEVEX.Reflection;
using System.ComponentModel.DataAnnotations;
using ELMEVEX.UI;
using System.Collections;

namespace ELMEVEX.Data
{
	/// <summary>
	/// Contains the helper <see cref="ModelState"/> for specified model state.
	/// </summary>
	public class ModelState
	{
		// ---------------------------------------
		#region Public Properties              .

		/// <summary>
		/// Gets the current model global state.
		/// </summary>
		public DataStateType State { get; }

		/// <summary>
		/// Gets the current enumeration of all data states.
		/// </summary>
		public IEnumerable<IDataState> DataStates { get; }

		/// <summary>
		/// Represents the empty model state.
		/// </summary>
		public static readonly ModelState Empty = new ModelState(new IDataState[0]);

		#endregion Public Properties
		// ---------------------------------------
		#region Constructors                   .

		/// <summary>
		/// Initializes new instance of <see cref="ModelState"/> with list of states.
		/// </summary>
		/// <param name="dataStates">Specifies the list of states to define for this state model.</param>
		public ModelState(params IEnumerable<IDataState>[] dataStates) : this((IEnumerable<IEnumerable<IDataState>>)dataStates) {
		}

		/// <summary>
		/// Initializes new instance of <see cref="ModelState"/> with list of states.
		/// </summary>
		/// <param name="dataStates">Specifies the list of states to define for this state model.</param>
		public ModelState(IEnumerable<IEnumerable<IDataState>> dataStates) : this(dataStates.SelectMany(x => x)) {
		}

		/// <summary>
		/// Initializes new instance of <see cref="ModelState"/> with list of states.
		/// </summary>
		/// <param name="dataStates">Specifies the list of states to define for this state model.</param>
		public ModelState(IEnumerable<IDataState> dataStates) {
			// The input is copied, so later changes to the source sequence do not alter this model
			// state. The loop below reads the copy.
			this.DataStates = new List<IDataState>(dataStates);

			// The overall state is the highest state among the entries. It starts from None, so an
			// empty list gives None.
			this.State = DataStateType.None;
			foreach (IDataState state in this.DataStates) {
				if (state.State > this.State) {
					this.State = state.State;
					// Scanning stops at Error, so Error is treated as the top of the scale.
					if (this.State == DataStateType.Error) {
						return;
					}
				}
			}
		}

		/// <summary>
		/// Initializes new instance of <see cref="ModelState"/> with list of states.
		/// </summary>
		/// <param name="modelState">Specifies the model states to define for this state model.</param>
		public ModelState(params ModelState[] modelState) : this((IEnumerable<ModelState>)modelState) {
		}

		/// <summary>
		/// Initializes new instance of <see cref="ModelState"/> with list of states.
		/// </summary>
		/// <param name="modelState">Specifies the model states to define for this state model.</param>
		public ModelState(IEnumerable<ModelState> modelState) {
			// The source is enumerated twice, here for the entries and below for the states, so it
			// must yield the same items each time.
			this.DataStates = new List<IDataState>(modelState.SelectMany(x => x.DataStates));

			// Each model's own State is used rather than its entries. A model built through the
			// internal constructor therefore keeps the state it was given.
			this.State = DataStateType.None;
			foreach (ModelState state in modelState) {
				if (state.State > this.State) {
					this.State = state.State;
					if (this.State == DataStateType.Error) {
						return;
					}
				}
			}
		}

		/// <summary>
		/// Initializes new instance of <see cref="ModelState"/> with model state and list of states.
		/// </summary>
		/// <param name="state">Specifies the state model for this instance.</param>
		/// <param name="dataStates">Specifies the list of states to define for this state model.</param>
		internal ModelState(DataStateType state, IEnumerable<IDataState> dataStates) {
			// The sequence is kept as given, not copied, so whoever passes it decides whether it
			// may still change.
			this.State = state;
			this.DataStates = dataStates;
		}

		#endregion Constructors
		// ---------------------------------------
		#region Public Methods                 .

		/// <summary>
		/// Gets all child states of specified parent data state.
		/// </summary>
		/// <param name="state">Specifies the <see cref="IDataState"/> for which to retrieve all child states.</param>
		public IEnumerable<IDataState> GetChildStates(IDataState state) {
			Guard.ArgumentNotNull(state, "state");

			// Depth-first walk over Parent links. Only descendants are returned, never the given
			// state itself.
			Stack<IDataState> deepSearch = new Stack<IDataState>();
			deepSearch.Push(state);

			while (deepSearch.Count > 0) {
				state = deepSearch.Pop();
				// Each popped state rescans every entry, so the cost grows with entries times
				// descendants. Parent is compared by reference.
				foreach (IDataState childState in this.DataStates) {
					if (childState.Parent == state) {
						deepSearch.Push(childState);
						yield return childState;
					}
				}
			}
		}

		/// <summary>
		/// Gets the human readable description of this model state.
		/// </summary>
		public String GetDescription() {
			// A model whose state is None describes nothing, even if it holds None entries.
			if (this.State == DataStateType.None) {
				return String.Empty;
			}
			// A single entry is returned as its bare message, without the "- " prefix. This
			// shortcut applies only when DataStates is a collection; any other sequence with one
			// item still gets the list form.
			if (this.DataStates is ICollection<IDataState> && ((ICollection<IDataState>)this.DataStates).Count == 1) {
				return this.DataStates.First().Message;
			}

			StringBuilder result = new StringBuilder();
			// State names are shown only when entries of more than one state type are mixed.
			Boolean showGroupName = this.DataStates.GroupBy(i => i.State).Count() > 1;
			// Lines are sorted by state, then by message. Two errors "b" and "a" give "- a" and "-
			// b" on separate lines.
			foreach (IDataState state in this.DataStates.OrderBy(i => i.State).ThenBy(i => i.Message)) {
				// Line breaks go only between lines, so there is no trailing newline.
				if (result.Length > 0) {
					result.AppendLine();
				}

				if (showGroupName)
					result.AppendFormat("- {0}: {1}", UIMemberDescriptor.Create(state.State).DisplayName, state.Message);
				else
					result.AppendFormat("- {0}", state.Message);
			}

			return result.ToString();
		}

		/// <summary>
		/// Returns a <see cref="String">String</see> that represents the current <see cref="Object">Object</see>.
		/// </summary>
		public override string ToString() {
			return String.Format("State: {0}", this.State);
		}

		/// <summary>
		/// Checks if two object states are equals.
		/// </summary>
		/// <param name="stateA">Specifies the first valitable state.</param>
		/// <param name="stateB">Specifies the second valitable state.</param>
		/// <returns>Returns true if specified states are equal.</returns>
		public static bool EqualsStates(ModelState stateA, ModelState stateB) {
			//if both are null or they have same reference
			if (Object.ReferenceEquals(stateA, stateB)) {
				return true;
			}
			//if only stateA is null, compare with stateB
			if (stateA == null) {
				return stateB.State == DataStateType.None;
			}
			//if only stateB is null, compare with stateA
			if (stateB == null) {
				return stateA.State == DataStateType.None;
			}

			return false;
		}

		#endregion Public Methods
	}

	/// <summary>
	/// Contains the data state information of a model.
	/// </summary>
	public class DataState : IDataState
	{
		// ---------------------------------------
		#region Public Properties              .

		/// <summary>
		/// Gets the parent data state of this data state.
		/// </summary>
		public IDataState Parent { get; set; }

		/// <summary>
		/// Gets the type of this data state.
		/// </summary>
		public DataStateType State { get; }

		/// <summary>
		/// Gets the model that contains this data state.
		/// </summary>
		public Object Data { get; }

		/// <summary>
		/// Gets the collection of data model members to which this data state applies.
		/// </summary>
		public IEnumerable<String> DataMembers { get; }

		/// <summary>
		/// Gets the user friendly displayable message that describes this state.
		/// </summary>
		public String Message { get; }

		#endregion Public Properties
		// ---------------------------------------
		#region Constructor                    .

		/// <summary>
		/// Initializes new instance of <see cref="DataState"/>.
		/// </summary>
		/// <param name="stateType">Specifies the state type of this data state.</param>
		/// <param name="data">Specifies teh data instance for which this state refers.</param>
		/// <param name="dataMember">Specifies the data model member for which this state refers.</param>
		/// <param name="message">Specifies the user friendly displayable message that describes this state.</param>
		public DataState(DataStateType stateType, Object data, string dataMember, String message) : this(stateType, data, string.IsNullOrEmpty(dataMember) ? null : new[] { dataMember }, message) {
		}

		/// <summary>
		/// Initializes new instance of <see cref="DataState"/>.
		/// </summary>
		/// <param name="stateType">Specifies the state type of this data state.</param>
		/// <param name="data">Specifies teh data instance for which this state refers.</param>
		/// <param name="dataMembers">Specifies the collection of data model members to which this data state applies.</param>
		/// <param name="message">Specifies the user friendly displayable message that describes this state.</param>
		public DataState(DataStateType stateType, Object data, IEnumerable<string> dataMembers, String message) {
			// Null members become an empty sequence, so DataMembers is never null. The string
			// overloads turn a null or empty member name into this case.
			this.State = stateType;
			this.Data = data;
			this.DataMembers = dataMembers ?? Enumerable.Empty<String>();
			this.Message = message;
		}

		/// <summary>
		/// Initializes new instance of <see cref="DataState"/>.
		/// </summary>
		/// <param name="parent">Specifies the parent state of this data state.</param>
		/// <param name="stateType">Specifies the state type of this data state.</param>
		/// <param name="data">Specifies teh data instance for which this state refers.</param>
		/// <param name="dataMember">Specifies the data model member for which this state refers.</param>
		/// <param name="message">Specifies the user friendly displayable message that describes this state.</param>
		public DataState(IDataState parent, DataStateType stateType, Object data, String dataMember, String message): this(parent, stateType, data, string.IsNullOrEmpty(dataMember) ? null : new[] { dataMember }, message) {
		}

		/// <summary>
		/// Initializes new instance of <see cref="DataState"/>.
		/// </summary>
		/// <param name="parent">Specifies the parent state of this data state.</param>
		/// <param name="stateType">Specifies the state type of this data state.</param>
		/// <param name="data">Specifies teh data instance for which this state refers.</param>
		/// <param name="dataMembers">Specifies the collection of data model members to which this data state applies.</param>
		/// <param name="message">Specifies the user friendly displayable message that describes this state.</param>
		public DataState(IDataState parent, DataStateType stateType, Object data, IEnumerable<String> dataMembers, String message) {
			// Parent stays settable because ModelStateBuilder reassigns it when nesting a child
			// model state.
			this.Parent = parent;
			this.State = stateType;
			this.Data = data;
			this.DataMembers = dataMembers ?? Enumerable.Empty<String>();
			this.Message = message;
		}

		#endregion Constructor
		// ---------------------------------------
		#region ToString implementation        .

		/// <summary>
		/// Returns a <see cref="String">String</see> that represents the current <see cref="Object">Object</see>.
		/// </summary>
		public override string ToString() {
			// Doubled braces write literal braces. For example, Error with members Name and Age
			// and message "Required" gives "Error, {Name,Age}, Required".
			return String.Format("{0}, {{{1}}}, {2}", State, String.Join(",", DataMembers), Message ?? "null");
		}

		#endregion ToString implementation
	}
}
