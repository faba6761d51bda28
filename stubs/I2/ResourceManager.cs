// Stand-in for I2 Localization (I2.Loc.ResourceManager): the list of asset-bundle managers.
using System.Collections.Generic;

namespace I2.Loc
{
    public interface IResourceManager_Bundles
    {
        UnityEngine.Object LoadFromBundle(string path, System.Type assetType);
    }

    /// <summary>
    /// A plain object made on first pInstance use. In I2 Localization it is a MonoBehaviour.
    /// </summary>
    public class ResourceManager
    {
        static ResourceManager instance;

        public List<IResourceManager_Bundles> mBundleManagers = new List<IResourceManager_Bundles>();

        public static ResourceManager pInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ResourceManager();
                }
                return instance;
            }
        }
    }
}
