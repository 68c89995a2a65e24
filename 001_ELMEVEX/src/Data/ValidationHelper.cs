using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using ELMEVEX.ComponentModel.DataAnnotations;
using ELMEVEX.Reflection;
using ELMEVEX.Utils;
using ELMEVEX.UI;

namespace ELMEVEX.Data
{
	/// <summary>
	/// Validates model properties 
	/// </summary>
	public class ValidationHelper
	{
		// ---------------------------------------
		#region Public Methods                 .
		
		/// <summary>
		/// Validates model properties with <see cref="ValidationAttribute"/> and returns model state.
		/// </summary>
		/// <param name="model">Specifies the model to validate.</param>
		/// <returns>Returns model state containing defined errors, warning and information states.</returns>
		public static ModelState ValidateModelProperties(Object model) {
			// A model state is always returned; when nothing is found it is ModelState.Empty.
			Guard.ArgumentNotNull(model, "model");
			ModelStateBuilder stateBuilder = new ModelStateBuilder();
			ValidateModelProperties(stateBuilder, model);
			return stateBuilder.CreateModelState();
		}

		/// <summary>
		/// Validates model properties with <see cref="ValidationAttribute"/> and appends errors to state builder.
		/// </summary>
		/// <param name="stateBuilder">Specifies the model state builder to which to append defined errors.</param>
		/// <param name="model">Specifies the model to validate.</param>
		public static void ValidateModelProperties(ModelStateBuilder stateBuilder, Object model) {
			// Every type whose type code is not Object is skipped, such as primitives, enums,
			// string, decimal and DateTime. Structs have type code Object and are validated.
			Guard.ArgumentNotNull(model, "model");

			//check if its a regular model, not a value type
			if (Type.GetTypeCode(model.GetType()) != TypeCode.Object) {
				//model is a value type - omit the validation
				return;
			}

			//iterate properties of the the model
			var modelProperties = TypeDescriptor.GetProperties(model);
			foreach (PropertyDescriptor modelProperty in modelProperties) {
				//browsable properties - must be validated
				Boolean isBrowsable = modelProperty.IsBrowsable;
				//ChildValidationAttribute - should be validated, no matter the browsable attribute
				Boolean isChildValidation = modelProperty.Attributes.TryGetFirstAttribute<ChildValidationAttribute>() != null;

                // Non-browsable properties are skipped unless marked with
                // ChildValidationAttribute.
                if (isBrowsable || isChildValidation) {
					Object propertyValue = modelProperty.GetValue(model);

					// Attribute checks on the property run before the value's own validation.
					ValidateProperty(stateBuilder, model, modelProperty, propertyValue);

					// A null value matches neither branch, so only the attribute checks apply to
					// it. The child's result is nested under a root entry for this property.
					if (propertyValue is IValidatable) {
						//if the property value itself returns a state, append it's error to state builder
						ModelState childModelState = ((IValidatable)propertyValue).Validate();
						stateBuilder.Add(childModelState, model, modelProperty.Name);
					}
					else if (propertyValue is IEnumerable){
						//if the property is in fact an enumeration of IValidatable - add theirs error states to stateBuilder
						Type itemsType = CollectionHelper.GetItemType(propertyValue); 
						// Strings are IEnumerable, but their item type is not IValidatable, so
						// they fall through. Each item gets its own root entry for the same
						// property.
						if (typeof(IValidatable).IsAssignableFrom(itemsType)) {
							foreach (IValidatable itemValue in (IEnumerable)propertyValue) {
								stateBuilder.Add(itemValue.Validate(), model, modelProperty.Name);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Validates property throught all defined validation attributes.
		/// </summary>
		/// <param name="stateBuilder">Specifies the model state builder which is building the model state.</param>
		/// <param name="model">Speifies the model which is being validated.</param>
		/// <param name="modelProperty">Speifies the model property descriptor that is being validated.</param>
		/// <param name="modelPropertyValue">Speifies the model property value that is being validated.</param>
		private static void ValidateProperty(ModelStateBuilder stateBuilder, Object model, PropertyDescriptor modelProperty, Object modelPropertyValue) {
			//get all validation attributes from property
			foreach (Attribute attribute in modelProperty.Attributes.Cast<Attribute>().Where(x => x is ValidationAttribute)) {
				ValidationAttribute validationAttribute = attribute as ValidationAttribute;
				if (validationAttribute != null) {
					//check if attribute is a collection validation attribute
					if (validationAttribute is CollectionValidationAttribute) {
						CollectionValidationAttribute collectionValidation = (CollectionValidationAttribute)validationAttribute;
						List<CollectionValidationAttribute.InvalidEntry> invalidEntries = new List<CollectionValidationAttribute.InvalidEntry>();
						// Entries reported by the collection attribute become children of the
						// collection state, with the same state and message.
						if (!collectionValidation.IsValid(modelPropertyValue, invalidEntries)) {
							//determine display name, format attribute error message, and add it to state
							String displayName = UIMemberDescriptor.Create(modelProperty).Name;
							String message = validationAttribute.FormatErrorMessage(displayName);
							IDataState collectionState =  stateBuilder.Add(collectionValidation.InvalidState, model, new[] { modelProperty.Name }, message);
							foreach (CollectionValidationAttribute.InvalidEntry invalidEntry in invalidEntries) {
								stateBuilder.Add(collectionState, collectionState.State, invalidEntry.Item, invalidEntry.MemberNames, message);
							}
						}
					}
					else {
						//normal validation attribute
						if (!validationAttribute.IsValid(modelPropertyValue)) {
							//determine display name, format attribute error message, and add it to state
							String displayName = UIMemberDescriptor.Create(modelProperty).DisplayName;
							String message = validationAttribute.FormatErrorMessage(displayName);
							// Plain validation attributes always report Error.
							stateBuilder.Add(DataStateType.Error, model, new[] { modelProperty.Name }, message);
						}
					}
				}
			}
		}

		#endregion // Public Methods
	}
}
