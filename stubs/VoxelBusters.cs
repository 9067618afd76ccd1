// Stand-in for VoxelBusters' native plugins: the four types the demos name, empty.
using UnityEngine;

namespace VoxelBusters.Utility
{
    public class GUIScrollView : MonoBehaviour { }
}

namespace VoxelBusters.NativePlugins
{
    public class NPBinding : MonoBehaviour { }

    public class AddressBookContact { }
}

namespace VoxelBusters.NativePlugins.Demo
{
    public class NPDisabledFeatureDemo : MonoBehaviour { }
}
