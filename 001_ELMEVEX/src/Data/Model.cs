/*
 * Reflection-based base for data models that validate themselves, clone themselves and copy public
 * properties to or from objects of other types. Clone, Mutate and Update all go through
 * CopyProperties. Clone copies into a new instance of the same runtime type, Mutate copies this
 * model into a given or newly created object, and Update copies another object into this model.
 * Dictionary values are rebuilt by CloneDictionary, and values of ICloneable property types are
 * replaced by their clones instead of being shared.
 */
namespace ELMEVEX.Data
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel.DataAnnotations;
  using System.Reflection;
  using System.Runtime.Serialization;

  using Reflection;

  [Serializable]
  [Obsolete("Неиспользуемый костыль", true)]
  [DataContract]
  public abstract class Model : ICloneable, IValidatable
  {
    public ModelState Validate()
    {
      var mb = new ModelStateBuilder();
      // The annotated properties are checked into mb, then CheckData adds its own results.
      ValidationHelper.ValidateModelProperties(mb, this);
      CheckData(mb);
      return mb.CreateModelState();
    }

    /// <summary>
    /// Hook for rules beyond the annotated properties; it writes to the same builder after property
    /// validation, and the base adds nothing.
    /// </summary>
    protected virtual void CheckData(ModelStateBuilder stateBuilder)
    {
    }

    #region ICloneable Members
    
    public virtual object Clone()
    {
      // The runtime type needs a public parameterless constructor; allowMutate is false here but
      // has no effect, since source and target types match.
      var result = Activator.CreateInstance(GetType());
      CopyProperties(this, result, false, null);
      return result;
    }

    #endregion

    #region Execute

    public R Mutate<R>()
    {
      return (R)Mutate(typeof(R));
    }

    public R Mutate<R>(CustomPropertDelegate propertyDelegate)
    {
      return (R)Mutate(typeof(R), propertyDelegate);
    }

    public object Mutate(Type mutantType)
    {
      return Mutate(mutantType, null);
    }

    public object Mutate(Type mutantType, CustomPropertDelegate propertyDelegate)
    {
      var mutant = Activator.CreateInstance(mutantType);
      Mutate(mutant, propertyDelegate);
      return mutant;
    }

    public void Mutate(object mutant)
    {
      Mutate(mutant, null); 
    }
    
    public virtual void Mutate(object mutant, CustomPropertDelegate propertyDelegate)
    {
      CopyProperties(this, mutant, true, propertyDelegate);  
    }

    public void Update(object value)
    {
      Update(value, null);
    }

    public virtual void Update(object value, CustomPropertDelegate propertyDelegate)
    {
      // The direction is the reverse of Mutate: value is the source and this model the target,
      // with the same conversion rules.
      CopyProperties(value, this, true, propertyDelegate);            
    }

    #endregion
    
    private static void CopyProperties(object from, object to, bool allowMutate, CustomPropertDelegate propertyDelegate)
    {      
      // With identical runtime types, every readable and writable property is copied and the
      // delegate is never called; otherwise properties are matched by name.
      if (from.GetType().Equals(to.GetType()))
      {
        foreach (var pi in from.GetType().GetProperties())
        {
          if (pi.CanRead && pi.CanWrite)
          {
            var val = pi.GetValue(from, null);

            if (val != null)
            {
              if (pi.PropertyType.ContainsGenericDefinition(typeof(IDictionary<,>)))
              {
                val = CloneDictionary(val, pi.PropertyType);
              }
              else
              {
                var cloneType = typeof(ICloneable);
                // The check uses the declared property type, so a cloneable value held in a
                // property of type object is copied by reference.
                if (cloneType.IsAssignableFrom(pi.PropertyType))
                {
                  val = ((ICloneable)val).Clone();
                }
              }
            }

            pi.SetValue(to, val, null);                      
          }
        }        
      }
      else
      {        
        foreach (var pi in from.GetType().GetProperties())
        {
          if (pi.CanRead)
          {
            // Matching is by name only; a source property that the target lacks goes to the
            // delegate if one is given, so the caller can map it by hand, and is skipped
            // otherwise.
            var tpi = to.GetType().GetProperty(pi.Name);

            if (tpi == null)
            {
              if (propertyDelegate != null)
              {
                propertyDelegate(from, to, pi);
              }
            }
            else
            {
              if (tpi.CanWrite)
              {
                var val = pi.GetValue(from, null);

                if (val != null)
                {                  
                  // Both sides must pass the dictionary check; the rebuilt dictionary takes the
                  // target property's type, or the source's runtime type when that is an interface
                  // or abstract.
                  if (pi.PropertyType.ContainsGenericDefinition(typeof(IDictionary<,>)) && tpi.PropertyType.ContainsGenericDefinition(typeof(IDictionary<,>)))
                  {
                    val = CloneDictionary(val, tpi.PropertyType);
                  }
                  else
                  {
                    if (pi.PropertyType.Equals(tpi.PropertyType))
                    {
                      var cloneType = typeof(ICloneable);

                      if (cloneType.IsAssignableFrom(tpi.PropertyType))                  
                      {
                        val = ((ICloneable)val).Clone();
                      }  
                    }
                    else
                    {
                      // With differing types and allowMutate set, a simple value (a number, text,
                      // date or enum) is converted to the target type, and any other value fills a
                      // new target-typed instance recursively; without it, the source value is
                      // assigned as is, and SetValue throws if the types do not fit.
                      object converted;
                      if (allowMutate && val is IConvertible && DataHelper.TryChangeType(val, tpi.PropertyType, out converted))
                      {
                        val = converted;
                      }
                      else if (allowMutate)
                      {
                        // For a nested object of another class, an empty target-typed instance is
                        // filled by the same name matching, so mutation reaches any depth; the
                        // target type needs a public parameterless constructor.
                        var mbVal = Activator.CreateInstance(tpi.PropertyType);
                        CopyProperties(val, mbVal, allowMutate, propertyDelegate);                
                        val = mbVal;                              
                      }                      
                    }
                  }
                }

                tpi.SetValue(to, val, null);
              }
            }           
          }
        }
      }
    }    

    private static object CloneDictionary(object value, Type cloneType)
    {
      var valueType = value.GetType();
      // genericArguments holds the key and value types, for example String and Int32 for a
      // Dictionary<String, Int32>; they locate the two-argument Add and the KeyValuePair Key and
      // Value properties used to read the entries.
      var genericArguments = valueType.GetGenericArguments(typeof(IDictionary<,>));
      var kvType = typeof(KeyValuePair<,>).MakeGenericType(genericArguments);
      var isValueCloneable = typeof(ICloneable).IsAssignableFrom(genericArguments[1]);

      var mi = valueType.GetMethod("Add", genericArguments);
      var piKey = kvType.GetProperty("Key");
      var piValue = kvType.GetProperty("Value");            

      // An interface or abstract type cannot be instantiated, so the source's runtime type is used
      // instead; keys are added as they are, and only values are cloned.
      var result = Activator.CreateInstance(cloneType.IsInterface || cloneType.IsAbstract ? valueType : cloneType);      

      foreach (var item in (IEnumerable)value)
      {
        var key = piKey.GetValue(item, null);
        var val = piValue.GetValue(item, null);

        if (isValueCloneable && val != null)
        {
          // Null values are kept as is; other values are cloned.
          val = ((ICloneable)val).Clone();
        }

        mi.Invoke(result, new[] { key, val });
      }

      return result;
    }

    public override string ToString()
    {
      return ModelManager.ToString(this);
    }
  }
}
