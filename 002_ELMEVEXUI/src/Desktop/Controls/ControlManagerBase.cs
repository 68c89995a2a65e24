namespace ELMEVEX.UI.Desktop.Controls
{
	using System;
	using ELMEVEX.UI.Desktop.Controls.Layouts;

	/// <summary>
	/// Базовый класс менеджера контролов.
	/// </summary>
	public abstract class ControlManagerBase : IControlManager
	{
		/// <summary>
		///  Вызывает делегат в потоке интерфейса.
		/// </summary>
		/// <param name="control">Контрол, поток интерфейса которого используется для вызова делегата.</param>
		/// <param name="handler">Вызываемый делегат.</param>
		/// <param name="args">Аргументы вызова делегата.</param>
		public abstract void BeginInvoke(object control, Delegate handler, object[] args);

		/// <summary>
		/// Отсчитывает уровень вложенности контрола в вышестоящий контейнер.
		/// </summary>
		/// <param name="control">Контрол.</param>
		/// <returns>Уровень вложенности.</returns>
		public abstract int GetControlLevel(object control);

		/// <summary>
		/// Возвращает родительский контрол.
		/// </summary>
		/// <param name="control">Контрол.</param>
		/// <returns>Родительский контрол.</returns>
		public abstract object GetParentControl(object control);

		/// <summary>
		/// Возвращает дочерний контрол с фокусом.
		/// </summary>
		/// <param name="container">Контрол, в коллекции дочерних контролов которого нужно найти контрол с фокусом.</param>
		/// <returns>Контрол с фокусом.</returns>
		public abstract object GetFocusControl(object container);

		/// <summary>
		/// Возвращает состояние представления для последующего восстановления.
		/// </summary>
		/// <param name="container">Контрол, для которого нужно получить состояние.</param>
		/// <returns>Состояние представления.</returns>
		public abstract IViewFocusState GetFocusState(object container);

		/// <summary>
		/// Восстанавливает состояние представления.
		/// </summary>
		/// <param name="container">Контрол, для которого нужно восстановить состояние.</param>
		/// <param name="focusState">Состояние для восстановления.</param>
		public abstract void RestoreFocusState(object container, IViewFocusState focusState);

		/// <summary>
		/// Значение свойства IsVisibleForUser, реализованного предыдущим менеджером по умолчанию.
		/// </summary>
		/// <param name="control">Контрол, у которого нужно показать свойство видимости.</param>
		/// <returns>Флаг видимости контрола для пользователя.</returns>
		public abstract bool GetIsVisibleForUserDefault(object control);

		/// <summary>
		/// Значение свойства IsVisible, реализованного предыдущим менеджером по умолчанию.
		/// </summary>
		/// <param name="control">Контрол, у которого нужно показать свойство видимости.</param>
		/// <returns>Флаг видимости контрола.</returns>
		public abstract bool GetIsVisibleDefault(object control);

		/// <summary>
		/// Задает значение свойства IsVisible, реализованного предыдущим менеджером по умолчанию.
		/// </summary>
		/// <param name="control">Контрол, у которого нужно показать свойство видимости.</param>
		/// <param name="value">Флаг видимости контрола.</param>
		public abstract void SetIsVisibleDefault(object control, bool value);

		/// <summary>
		/// Значение свойства IsEnabledForUser, реализованного предыдущим менеджером по умолчанию.
		/// </summary>
		/// <param name="control">Контрол, у которого нужно показать свойство доступности.</param>
		/// <returns>Флаг доступности контрола для пользователя.</returns>
		public abstract bool GetIsEnabledForUserDefault(object control);

		/// <summary>
		/// Значение свойства IsEnabled, реализованного предыдущим менеджером по умолчанию.
		/// </summary>
		/// <param name="control">Контрол, у которого нужно показать свойство видимости.</param>
		/// <returns>Флаг доступности контрола.</returns>
		public abstract bool GetIsEnabledDefault(object control);

		/// <summary>
		/// Задает значение свойства IsEnabled, реализованного предыдущим менеджером по умолчанию.
		/// </summary>
		/// <param name="control">Контрол, у которого нужно показать свойство видимости.</param>
		/// <param name="value">Флаг доступности контрола.</param>
		public abstract void SetIsEnabledDefault(object control, bool value);

		/// <summary>
		/// Значение свойства GetChildLayoutInfo, реализованного предыдущим менеджером по умолчанию.
		/// </summary>
		/// <param name="container">Контрол - контейнер.</param>
		/// <param name="child">Контрол - ребенок.</param>
		/// <returns>Данные о размещении в том виде, каком их обрабатывает контрол-</returns>
		public abstract object GetChildLayoutInfoDefault(object container, object child);

		/// <summary>
		/// Метод InsertChild, реализованный предыдущим менеджером по умолчанию.
		/// </summary>
		/// <param name="container">Контрол - контейнер.</param>
		/// <param name="child">Контрол - ребенок.</param>
		/// <param name="childLayoutInfo">Данные о размещении в том виде, каком их обрабатывает контрол-</param>
		public abstract void InsertChildDefault(object container, object child, object childLayoutInfo);

		/// <summary>
		/// Метод RemoveChild, реализованный предыдущим менеджером по умолчанию.
		/// </summary>
		/// <param name="container">Контрол - контейнер.</param>
		/// <param name="child">Контрол - ребенок.</param>
		public abstract void RemoveChildDefault(object container, object child);

		/// <summary>
		/// Проверяет, является ли контрол видимым для пользователя.
		/// </summary>
		/// <param name="control">Контрол, у которого нужно показать свойство видимости.</param>
		/// <returns>Флаг видимости контрола для пользователя.</returns>
		public virtual bool GetIsVisibleForUser(object control)
		{
			// Controls implementing IControl answer through their own Layout; all others fall back
			// to the platform-specific default.
			if (control is IControl)
			{
				return ((IControl)control).Layout.IsVisibleForUser;
			}
			return GetIsVisibleForUserDefault(control);
		}

		/// <summary>
		/// Получает значение свойства видимости контрола.
		/// </summary>
		/// <param name="control">Контрол, у которого нужно показать свойство видимости.</param>
		/// <returns>Флаг видимости контрола.</returns>
		public virtual bool GetIsVisible(object control)
		{
			if (control is IControl)
			{
				return ((IControl)control).Layout.IsVisible;
			}
			return GetIsVisibleDefault(control);
		}

		/// <summary>
		/// Установить значение свойства видимости контрола.
		/// </summary>
		/// <param name="control">Контрол, у которого нужно показать свойство видимости.</param>
		/// <param name="value">Флаг видимости контрола.</param>
		public virtual void SetIsVisible(object control, bool value)
		{
			if (control is IControl)
			{
				((IControl)control).Layout.IsVisible = value;
			}
			else
			{
				SetIsVisibleDefault(control, value);
			}
		}

		/// <summary>
		/// Проверяет, является ли контрол доступным для пользователя.
		/// </summary>
		/// <param name="control">Контрол, у которого нужно показать свойство доступности.</param>
		/// <returns>Флаг доступности контрола для пользователя.</returns>
		public virtual bool GetIsEnabledForUser(object control)
		{
			if (control is IControl)
			{
				// For IControl this returns Layout.IsEnabled, the same value as GetIsEnabled;
				// GetIsEnabledForUserDefault is used only for other controls.
				return ((IControl)control).Layout.IsEnabled;
			}
			return GetIsEnabledForUserDefault(control);
		}

		/// <summary>
		/// Получает значение свойства доступности контрола.
		/// </summary>
		/// <param name="control">Контрол, у которого нужно показать свойство доступности.</param>
		/// <returns>Флаг доступности контрола.</returns>
		public virtual bool GetIsEnabled(object control)
		{
			if (control is IControl)
			{
				return ((IControl)control).Layout.IsEnabled;
			}
			return GetIsEnabledDefault(control);
		}

		/// <summary>
		/// Установить значение свойства доступности контрола.
		/// </summary>
		/// <param name="control">Контрол, у которого нужно показать свойство доступности.</param>
		/// <param name="value">Флаг доступности контрола.</param>
		public virtual void SetIsEnabled(object control, bool value)
		{
			if (control is IControl)
			{
				((IControl)control).Layout.IsEnabled = value;
			}
			else
			{
				SetIsEnabledDefault(control, value);
			}
		}

		/// <summary>
		/// Возвращает данные о размещении.
		/// </summary>
		/// <param name="container">Контрол - контейнер.</param>
		/// <param name="child">Контрол - ребенок.</param>
		/// <returns>Данные о размещении в том виде, каком их обрабатывает контрол-</returns>
		public virtual object GetChildLayoutInfo(object container, object child)
		{
			// The container decides the dispatch here, unlike the visibility and enabled methods,
			// which test the control itself.
			if (container is ILayoutControl)
			{
				return ((ILayoutControl)container).GetChildLayoutInfo(child);
			}
			return GetChildLayoutInfoDefault(container, child);
		}

		/// <summary>
		///  Вставляет контрол.
		/// </summary>
		/// <param name="container">Контрол - контейнер.</param>
		/// <param name="child">Контрол - ребенок.</param>
		/// <param name="childLayoutInfo">Данные о размещении в том виде, каком их обрабатывает контрол-</param>
		public virtual void InsertChild(object container, object child, object childLayoutInfo)
		{
			if (container is ILayoutControl)
			{
				((ILayoutControl)container).InsertChild(child, childLayoutInfo);
			}
			else
			{
				InsertChildDefault(container, child, childLayoutInfo);
			}
		}

		/// <summary>
		///  Удаляет контрол.
		/// </summary>
		/// <param name="container">Контрол - контейнер.</param>
		/// <param name="child">Контрол - ребенок.</param>
		public virtual void RemoveChild(object container, object child)
		{
			if (container is ILayoutControl)
			{
				((ILayoutControl)container).RemoveChild(child);
			}
			else
			{
				RemoveChildDefault(container, child);
			}
		}

	}

}
