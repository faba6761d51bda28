using Cinemachine;

namespace Mai.Utils
{
    /// <summary>
    /// The project's dolly cart: Cinemachine's cart under the name the scenes use.
    /// </summary>
    public class CMDollyCart : CinemachineDollyCart
    {
    }
}
