/*
 * Singleton that keeps track of the current and previous BaseView and maps each ViewName to a view
 * field. ChangeView turns the old view off and the new one on, invokes onViewChanged with
 * keepPhone, then updates cursor visibility, the highlight and the HUD's back-button hint. Every
 * frame, Update reads input: Back goes to the current view's parentView unless backBlocker blocks
 * it, and in a view with no parent the Phone action opens the pause menu. Changes to backBlocker
 * refresh the back hint.
 */
using Cooking.Phone;
using Cooking.Refrigerator;
using Cooking.Serving;
using Mai;
using QFSW.QC;
using UnityEngine;

namespace Cooking
{
  public class ViewsManager : MonoSingleton<ViewsManager>
  {
    public delegate void OnViewChangedCallback(bool keepPhone);

    [SerializeField]
    protected BaseView currentView;

    [SerializeField]
    protected BaseView devDefaultView;

    [SerializeField]
    protected BaseView defaultView;

    [SerializeField]
    protected BaseView[] allViews;

    [Header("highlight")]
    protected readonly CachedValue<BaseView> currentHighlightingView = new();

    public Blocker<MonoBehaviour> highlightBlocker = new();
    public Blocker<MonoBehaviour> backBlocker = new();

    public OnViewChangedCallback onViewChanged;
    protected BaseView previousView;

    public BaseView PreviousView => previousView;
    public BaseView CurrentView => currentView;

    public FiringViewManager firingViewManager;
    public CuttingViewManager cuttingViewManager;
    public GlobalViewManager globalViewManager;
    public RefrigeratorView refrigeratorViewManager;
    public BaseView treeViewManager;
    public ServingViewManager serveViewManager;
    public BaseView eatingViewManager;

    /// <summary>
    /// The level's startView is applied only when a LevelManager exists; otherwise currentView
    /// keeps its serialized value.
    /// </summary>
    private void Start()
    {
      backBlocker.OnChange += (_, __) => UpdateBackOperatorGuide();

      if (LevelManager.Instance)
      {
        ChangeView(LevelManager.Instance.CurrentLevelConfig.startView);
      }
    }

    private void Update()
    {
      CheckClick();
    }

    /// <summary>
    /// The old view is turned off before the new one is turned on, and previousView is overwritten
    /// even when there was no old view. Passing the current view turns it off and on again, leaving
    /// previousView equal to it, and a null view throws.
    /// </summary>
    public void ChangeView(BaseView view, bool keepPhone = false)
    {
      if (currentView)
      {
        currentView.SetActive(false);
      }

      previousView = currentView;

      view.SetActive(true);
      currentView = view;

      onViewChanged?.Invoke(keepPhone);

      HandleViewChange();
    }

    public void ChangeView(ViewName viewName, bool keepPhone = false)
    {
      ChangeView(GetView(viewName), keepPhone);
    }


    /// <summary>
    /// Names without a case here throw InvalidOperationException, so eatingViewManager is reachable
    /// only by reference.
    /// </summary>
    public BaseView GetView(ViewName viewName)
    {
      return viewName switch
      {
        ViewName.Global => globalViewManager,
        ViewName.Cutting => cuttingViewManager,
        ViewName.Tree => treeViewManager,
        ViewName.Fridge => refrigeratorViewManager,
        ViewName.Serve => serveViewManager,
        _ => throw new System.InvalidOperationException()
      };
    }

    /// <summary>
    /// A view with manageCursorMyself set leaves cursor visibility untouched; when there is no
    /// current view, the cursor is shown.
    /// </summary>
    private void HandleViewChange()
    {
      if (currentView)
      {
        if (!currentView.manageCursorMyself)
        {
          BaseCursorManager.Instance.IsVisible = !currentView.shouldHideCursor;
        }
      }
      else
      {
        BaseCursorManager.Instance.IsVisible = true;
      }

      // If the view being highlighted has just become the current view, its highlight is cleared.
      if (currentHighlightingView.Curr == currentView)
      {
        currentHighlightingView.Change(null);
      }

      UpdateBackOperatorGuide();
    }

    /// <summary>
    /// The Back hint shows only when the current view has a parent and nothing blocks going back;
    /// this step needs currentView to be non-null.
    /// </summary>
    private void UpdateBackOperatorGuide()
    {
      HudController.Instance.SetOperation(OperationButton.Right, currentView.parentView && !backBlocker.IsBlocked, this, "Back");
    }

    /// <summary>
    /// Back input is read only in views that have a parent, and the Phone pause menu opens only
    /// from a root view.
    /// </summary>
    private void CheckClick()
    {
      if (currentView)
      {
        if (currentView.parentView)
        {
          if (CookInput.Player.GetButtonDown(CookInput.GameAction.Back))
          {
            TryGoBack();
          }
        }
        else
        {
          if (CookInput.Player.GetButtonDown(CookInput.GameAction.Phone))
          {
            PhoneController.Instance.OpenPauseMenu();
          }
        }
      }
    }

    /// <summary>
    /// Returns whether navigation happened, so callers can tell when Back was refused.
    /// </summary>
    public bool TryGoBack()
    {
      if (!backBlocker.IsBlocked && currentView.parentView)
      {
        ChangeView(currentView.parentView);
        return true;
      }

      return false;
    }
  }
}
