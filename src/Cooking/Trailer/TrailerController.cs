/*
 * Sets the main camera's background color and hides the cursor in Awake, then waits one frame in
 * Start and hides the cursor again.
 */
using System.Collections;
using System.Collections.Generic;
using Mai;
using UnityEngine;

namespace Cooking.Trailer
{
  public class TrailerController : MonoBehaviour
  {
    public Color cameraColor;

    private void Awake()
    {
      Camera.main.backgroundColor = cameraColor;
      BaseCursorManager.Instance.IsVisible = false;
    }

    private IEnumerator Start()
    {
      yield return null;
      BaseCursorManager.Instance.IsVisible = false;
    }
  }
}
