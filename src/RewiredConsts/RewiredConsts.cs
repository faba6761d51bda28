/*
 * Holds integer ids for Rewired input actions, the category, controller layouts and players, so
 * code can query input by id rather than by name string. Each action is tagged with Rewired's
 * ActionIdFieldInfo attribute, which records a category name and friendly name. Ids are listed out
 * of numeric order and skip 3, so code must use the constant values, never their declaration
 * positions. All classes are partial, so other declarations can add members to them.
 */
namespace RewiredConsts {
  public static partial class Action {
    /// <summary>
    /// Many actions share the friendly name "Action0", so only the constant name and id tell them
    /// apart.
    /// </summary>
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Default", friendlyName = @"Action0")]
    public const int MouseX = 5;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Default", friendlyName = @"Action0")]
    public const int MouseY = 6;
    /// <summary>
    /// The knife, rotate and pan actions are tagged "Category0", while the mouse, view, pick and
    /// menu actions use "Default".
    /// </summary>
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Category0", friendlyName = @"Action0")]
    public const int KnifeDown = 1;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Default", friendlyName = @"Enter a view")]
    public const int Focus = 11;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Category0", friendlyName = @"Action0")]
    public const int KnifeX = 2;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Default", friendlyName = @"Exit to upper view")]
    public const int Unfocus = 10;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Default", friendlyName = @"pick up a food")]
    public const int Pick = 12;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Default", friendlyName = @"Action0")]
    public const int CameraX = 13;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Default", friendlyName = @"Action0")]
    public const int Lean = 14;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Default", friendlyName = @"Action0")]
    public const int LeanDelta = 15;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Default", friendlyName = @"Action0")]
    public const int Examine = 18;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Category0", friendlyName = @"Action0")]
    public const int KnifeZ = 19;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Default", friendlyName = @"Action0")]
    public const int Menu = 20;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Category0", friendlyName = @"Action0")]
    public const int Rotate = 4;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Category0", friendlyName = @"Action0")]
    public const int PanX = 7;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Category0", friendlyName = @"Action0")]
    public const int PanY = 8;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Category0", friendlyName = @"Action0")]
    public const int PanShake = 9;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Phone", friendlyName = @"Action0")]
    public const int Zoom = 16;
    [Rewired.Dev.ActionIdFieldInfo(categoryName = @"Phone", friendlyName = @"Action0")]
    public const int Shot = 17;
  }

  public static partial class Category {
    /// <summary>
    /// Default category id is 0.
    /// </summary>
    public const int Default = 0;
  }

  public static partial class Layout {
    public static partial class CustomController
    {
    /// <summary>
    /// Each controller type has its own Default layout id of 0; the values sit in separate nested
    /// classes and refer to different layout sets.
    /// </summary>
    public const int Default = 0;
    }

    public static partial class Joystick
    {
    public const int Default = 0;
    }

    public static partial class Keyboard
    {
    public const int Default = 0;
    }

    public static partial class Mouse
    {
    public const int Default = 0;
    }


  }

  public static partial class Player {
    [Rewired.Dev.PlayerIdFieldInfo(friendlyName = @"System")]
    public const int System = 9999999;
    [Rewired.Dev.PlayerIdFieldInfo(friendlyName = @"Player0")]
    public const int Player0 = 0;
  }
}
