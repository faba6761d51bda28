using UnityEngine;

namespace I2.Loc
{
    // This Component must be the child of the manager that should be in charge of that asset bundles
    public class RegisterBundlesManager : MonoBehaviour, IResourceManager_Bundles
    {
        public void OnEnable()
        {
            // Checked so that enabling again never adds a second entry.
            if (!ResourceManager.pInstance.mBundleManagers.Contains(this))
                ResourceManager.pInstance.mBundleManagers.Add(this);
        }

        public void OnDisable()
        {
            ResourceManager.pInstance.mBundleManagers.Remove(this);
        }

        /// <summary>
        /// Returns null for every path; subclasses override this to load real assets.
        /// </summary>
        public virtual Object LoadFromBundle(string path, System.Type assetType)
        {
            return null;
        }
    }

}
