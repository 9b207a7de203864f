using UnityEngine;

/// <summary>
/// Класс экрана.
/// </summary>
public abstract class UiScreen : MonoBehaviour
{
    /// <summary>
    /// Трансформ содержимого экрана.
    /// </summary>
    protected Transform animatorObject;
    /// <summary>
    /// Аниматор содержимого экрана.
    /// </summary>
    protected Animator animator;

    /// <summary>
    /// Активирован ли экран.
    /// </summary>
    public bool IsActivated { get; private set; }
    /// <summary>
    /// Экран в процессе скрытия.
    /// </summary>
    public bool IsDeactivating { get; private set; }
    /// <summary>
    /// Статус Интернета.
    /// </summary>
    public bool isInternet { get; private set; }

    /// <summary>
    /// Активация экрана.
    /// </summary>
    public void Activate(bool isInternet)
    {
        this.isInternet = isInternet;
        gameObject.SetActive(true);

        IsActivated = true;
        IsDeactivating = false;

        // The screen's own transform is always used, so the null branch is never skipped; each
        // screen needs an Animator here or the SetBool call throws.
        animatorObject = transform;

        if (animatorObject != null)
        {
            animator = animatorObject.GetComponent<Animator>();
            animator.SetBool("Visible", true);
        }

        // Subclass setup runs after the Visible flag is set, and focus is chosen only after setup.
        ScreenActivation();

        SelectFocusOnScreen();
    }

    /// <summary>
    /// Метод раскрытия экрана.
    /// </summary>
    protected abstract void ScreenActivation();

    /// <summary>
    /// Дезактивация экрана.
    /// </summary>
    public void Deactivate()
    {
        // A screen never activated has no animator, so Deactivate then skips the animation.
        if (animator != null)
        {
            animator.SetBool("Visible", false);
        }

        ScreenDeactivation();
        // The object stays active while the hide animation plays; AnimationDeactivated must be
        // called when it ends to switch it off.
        IsDeactivating = true;
    }

    /// <summary>
    /// Метод скрытия экрана.
    /// </summary>
    protected abstract void ScreenDeactivation();

    /// <summary>
    /// Выключение экрана.
    /// </summary>
    public void AnimationDeactivated()
    {
        IsActivated = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Выделяет первоочередные элементы экрана для быстрого взаимодействия с ними.
    /// </summary>
    public virtual void SelectFocusOnScreen()
    {
        //Ничего не делает в родительском классе.
    }

    /// <summary>
    /// Отладочный обработчик нажатия клавиши пробела.
    /// </summary>
    public abstract void DebugOnInputKeySpace();

    /// <summary>
    /// Возвращение последней активированной страницы.
    /// </summary>
    public abstract void GoBack();

    /// <summary>
    /// Обработчик подключения Интернета.
    /// </summary>
    public void InternetConnectionChanged(bool isInternet)
    {
        // The flag is stored before the hook, so subclasses read the new state.
        this.isInternet = isInternet;
        InternetConnectionChanged();
    }

    /// <summary>
    /// Метод обработки подключения Интернета.
    /// </summary>
    protected virtual void InternetConnectionChanged()
    {
        //Ничего не содержит.
    }
}
