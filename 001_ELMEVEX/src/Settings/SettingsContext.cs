/*
 * Keeps named setting values in a dictionary that a subclass fills and stores through LoadInner
 * and SaveInner, loading lazily and tracking unsaved changes. Bindings tie a setting to an object
 * member: loading pushes stored values into the objects, and saving first pulls their current
 * values back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ELMEVEX.Reflection;
using ELMEVEX.Utils;

namespace ELMEVEX.Settings {
	public abstract class SettingsContext: ISettingsContext, IDisposable {
		/// <summary>
		/// A binding moves one setting in either direction, and the setting name is the key it is
		/// stored under.
		/// </summary>
		private abstract class Binding {
			public abstract void MoveValueToContext(SettingsContext context, string settingName);
			public abstract void MoveValueToDataSource(SettingsContext context, string settingName);
		}
		private class Binding<T, TR>: Binding {
			private T DataSource { get; }
			private Expression<Func<T, TR>> DataMember { get; }
			private TR DefaultValue { get; }
			public Binding(T dataSource, Expression<Func<T, TR>> dataMember, TR defaultValue) {
				this.DataSource = dataSource;
				this.DataMember = dataMember;
				this.DefaultValue = defaultValue;
			}
			public override void MoveValueToContext(SettingsContext context, string settingName) {
				// Any failure while reading or writing the member is swallowed, so a broken
				// binding leaves the setting or the member unchanged.
				try {
					context[settingName] = Property.SafeGetValue(DataSource, DataMember, DefaultValue);
				} catch {
				}
			}
			public override void MoveValueToDataSource(SettingsContext context, string settingName) {
				try {
					Property.SafeSetValue(DataSource, DataMember, context.TryGetValueDefault(settingName, DefaultValue));
				} catch {
				}
			}
		}
		private class DeleagateBinding<T, TR>: Binding {
			private T DataSource { get; }
			private TR DefaultValue { get; }
			private Func<T, TR> GetDeleagate { get; }
			private Action<T, TR> SetDelegate { get; }
			public DeleagateBinding(T dataSource, Func<T, TR> getDeleagate, Action<T, TR> setDelegate, TR defaultValue) {
				this.DataSource = dataSource;
				this.GetDeleagate = getDeleagate;
				this.SetDelegate = setDelegate;
				this.DefaultValue = defaultValue;
			}
			/// <summary>
			/// Unlike the expression binding, exceptions from the delegates propagate to the
			/// caller.
			/// </summary>
			public override void MoveValueToContext(SettingsContext context, string settingName) {
				context[settingName] = this.GetDeleagate(DataSource);
			}
			public override void MoveValueToDataSource(SettingsContext context, string settingName) {
				this.SetDelegate(DataSource, context.TryGetValueDefault(settingName, DefaultValue));
			}
		}

		/// <summary>
		/// Bit 0 holds Loaded and bit 1 holds NeedSave.
		/// </summary>
		private byte m_flag;
		protected Dictionary<string, object> m_data;
		private Dictionary<string, Binding> m_bindings;

		/// <summary>Загружен ли контекст
		/// </summary>
		public bool Loaded {
			get { return m_flag.FlagGetBit(0); }
			private set { m_flag = m_flag.FlagSetBit(0, value); }
		}
		/// <summary>Требуется ли сохранить контекст
		/// </summary>
		public bool NeedSave {
			get { return m_flag.FlagGetBit(1); }
			private set { m_flag = m_flag.FlagSetBit(1, value); }
		}

		public IEnumerable<KeyValuePair<string, object>> Values {
			// Reading Values does not trigger a load, and it returns an empty sequence while no
			// dictionary exists.
			get { return (IEnumerable<KeyValuePair<string, object>>)this.m_data ?? Enumerable.Empty<KeyValuePair<string, object>>(); }
		}

		/// <summary>Получить или установить значение настройки
		/// </summary>
		public object this[string settingName] {
			get {
				Guard.ArgumentIsNotNullOrWhiteSpace(settingName, "setting");
				// Names are trimmed, so " Width " and "Width" address the same entry; the first
				// access through either accessor loads the context.
				settingName = settingName.Trim();
				if(!this.Loaded)
					this.Load();
				return this.m_data?.TryGetValueDefault(settingName);
			}
			set {
				Guard.ArgumentIsNotNullOrWhiteSpace(settingName, "setting");
				settingName = settingName.Trim();
				if(!this.Loaded)
					this.Load();
				// Null removes the entry and flags a save only if something was actually removed.
				if(value == null) {
					if(this.m_data != null && this.m_data.Remove(settingName))
						this.NeedSave = true;
				} else {
					if(!this.CheckType(value.GetType()))
						throw new ArgumentException("Type " + value.GetType().Name + " is not supported.", nameof(settingName));
					if(this.m_data == null)
						this.m_data = new Dictionary<string, object>();
					object oldValue;
					// A save is flagged only for a new key or a changed value, so writing a boxed
					// 10 over a stored 10 leaves NeedSave as it was.
					if(!this.m_data.TryGetValue(settingName, out oldValue) || !Object.Equals(oldValue, value)) {
						this.m_data[settingName] = value;
						this.NeedSave = true;
					}
				}
			}
		}

		~SettingsContext() {
			this.Dispose(false);
		}

		/// <summary>Попытаться получить значение настройки
		/// </summary>
		public bool TryGetValue<T>(string settingName, out T value) {
			return DataHelper.TryChangeType(this[settingName], out value);
		}
		/// <summary>Попытаться получить значение настройки с установкой значения по умолчанию
		/// </summary>
		public T TryGetValueDefault<T>(string settingName, T defaultValue = default(T)) {
			object value = this[settingName];
			// A missing setting yields defaultValue directly; a present one is converted by
			// DataHelper, with defaultValue passed as the fallback.
			return value == null ? defaultValue : DataHelper.TryChangeTypeDefault(value, defaultValue);
		}
		/// <summary>Сохранить контекст
		/// </summary>
		public void Save() {
			// Bindings first copy their objects' current values into the dictionary, which may
			// raise NeedSave, and the flag is cleared only after SaveInner returns.
			if(this.m_bindings != null)
				foreach(var item in this.m_bindings)
					item.Value.MoveValueToContext(this, item.Key);
			this.SaveInner();
			this.NeedSave = false;
		}
		/// <summary>Повторно загрузить контекст
		/// </summary>
		public void Load() {
			// Loaded is set before LoadInner because the bindings below read through the indexer,
			// which would otherwise call Load again and recurse.
			this.Loaded = true;
			this.LoadInner();
			if(this.m_bindings != null)
				foreach(var item in this.m_bindings)
					item.Value.MoveValueToDataSource(this, item.Key);
			// Clearing NeedSave last keeps values written during loading from counting as unsaved
			// changes.
			this.NeedSave = false;
		}

		/// <summary>Добавить привязку свойства контекста с объектом
		/// </summary>
		public void AddBinding<T, R>(string setting, T dataSource, Expression<Func<T, R>> dataMember, R defaultValue = default(R)) {
			if(this.m_bindings == null)
				this.m_bindings = new Dictionary<string, Binding>();
			var binding = new Binding<T, R>(dataSource, dataMember, defaultValue);
			// The new binding immediately receives the stored value, or defaultValue if there is
			// none, and this loads the context if needed; a binding added under an existing name
			// replaces the old one.
			binding.MoveValueToDataSource(this, setting);
			this.m_bindings[setting] = binding;
		}
		/// <summary>Добавить привязку свойства контекста с объектом с помощью делегатов
		/// </summary>
		public void AddBinding<T, R>(string setting, T dataSource, Func<T, R> getDeleagate, Action<T, R> setDelegate, R defaultValue) {
			if(this.m_bindings == null)
				this.m_bindings = new Dictionary<string, Binding>();
			var binding = new DeleagateBinding<T, R>(dataSource, getDeleagate, setDelegate, defaultValue);
			binding.MoveValueToDataSource(this, setting);
			this.m_bindings[setting] = binding;
		}
		/// <summary>Удалить привязку
		/// </summary>
		public bool RemoveBinding(string setting) {
			if(this.m_bindings != null && this.m_bindings.Remove(setting)) {
				// Removing a binding also drops its stored value without flagging a save.
				if(this.m_data != null)
					this.m_data.Remove(setting);
				return true;
			}
			return false;
		}

		protected abstract void SaveInner();
		protected abstract void LoadInner();

		/// <summary>Проверить возможность сохранить объект заданного типа в контексте
		/// </summary>
		protected virtual bool CheckType(Type type) {
			// Types with a non-Object TypeCode, such as int, string or DateTime, are accepted; all
			// other types must be serializable.
			return Type.GetTypeCode(type) != TypeCode.Object ||
				type.IsSerializable ||
				type.TryGetFirstAttribute<SerializableAttribute>(true) != null;
		}

		public void Dispose() {
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing) {
			// Saving runs on both explicit Dispose and the finalizer, and any error it raises is
			// ignored, so neither path throws from here.
			try {
				if(this.NeedSave)
					this.Save();
			} catch {
			}
		}
	}
}
