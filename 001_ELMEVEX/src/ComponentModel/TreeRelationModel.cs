/*
 * Validatable tree node: Validate runs property-level checks from ValidationHelper, then the
 * CheckModel hook, and returns the accumulated ModelState.
 */
using ELMEVEX.Data;

namespace ELMEVEX.ComponentModel
{
    public class TreeRelationModel : TreeRelationObject, IValidatable
    {
        #region IValidatable 成员

        public ModelState Validate()
        {
            var stateBuilder = new ModelStateBuilder();

            ValidationHelper.ValidateModelProperties(stateBuilder, this);

            CheckModel(stateBuilder);

            return stateBuilder.CreateModelState();
        }

        #endregion

        /// <summary>
        /// Empty by default; derived models add whole-model errors to stateBuilder here.
        /// </summary>
        protected virtual void CheckModel(ModelStateBuilder stateBuilder)
        {
        }
    }
}
