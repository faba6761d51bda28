using System;
using System.Reflection;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GamePlayer
{
    /// <summary>
    /// Does the Unity player's part: the build's scene list, the project's layers and input
    /// actions, and the frame loop.
    /// </summary>
    public static class Game
    {
        public static bool Quit;
        static bool registered;

        /// <summary>Starts the game at the named scene (or build index) from a clean engine.</summary>
        public static void Boot(string scene)
        {
            EngineHost.Reset();
            ReInput.Reset();
            Quit = false;
            Input.SetMousePosition(new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f));
            // The project's collision matrix: food passes through the drag planes and the wok's
            // own colliders, and rests on the wok's collider for food.
            Physics.IgnoreLayerCollision(Layers.Food, Layers.DragPlane);
            Physics.IgnoreLayerCollision(Layers.Food, Layers.FryPan);
            Register();
            foreach (var f in typeof(RewiredConsts.Action).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                ReInput.RegisterAction((int)f.GetValue(null), f.Name);
            }
            int index = int.TryParse(scene, out int i) ? i : SceneManager.BuildIndexOf(scene);
            SceneManager.LoadImmediately(index);
            Frames(1);
        }

        static void Register()
        {
            if (registered)
            {
                return;
            }
            registered = true;
            SceneManager.RegisterScene(0, "Title", TitleScene.Build);
            SceneManager.RegisterScene(1, "Kitchen", KitchenScene.Build);
            SceneManager.RegisterScene(2, "Credits", CreditsScene.Build);
            SceneManager.RegisterScene(3, "FoodLab", FoodLabScene.Build);
            SceneManager.RegisterScene(4, "GPUGraph", GPUGraphScene.Build);
            SceneManager.RegisterScene(5, "Demo1", Demo1Scene.Build);
            SceneManager.RegisterScene(6, "Trailer", KitchenScene.BuildTrailer);
            SceneManager.RegisterScene(7, "Localization", LocalizationScene.Build);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !Quit; i++)
            {
                EngineHost.Step();
                Quit |= EngineHost.QuitRequested;
            }
        }
    }
}
