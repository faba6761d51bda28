/// <summary>
/// Holds Unity layer indices for assigning GameObject.layer, with matching bitmasks in Masks for
/// layerMask arguments. Each mask is 1 shifted left by its layer index: Food is layer 13, so its
/// mask is 1 &lt;&lt; 13 = 8192.
/// </summary>
public struct Layers
{
    //Common Layers
    public const int Default = 0;
    /// <summary>
    /// Indices run from 0 to 25 with 3 unused.
    /// </summary>
    public const int TransparentFX = 1;
    public const int IgnoreRaycast = 2;
    public const int Water = 4;
    public const int UI = 5;

    public const int VCam = 6;
    public const int OutlineFood = 7;
    public const int Phone = 8;
    public const int PanColliderForFood = 9;
    public const int FryPan = 10;
    public const int Table = 11;
    public const int Knife = 12;
    public const int Food = 13;
    public const int PostProcess = 14;
    public const int OnlyForFood = 15;
    public const int CuttingBoard = 16;
    public const int Plate = 17;
    public const int DragPlane = 18;
    public const int SeasoningBox = 19;
    public const int SeasoningBoxPlacer = 20;
    public const int FridgeFood = 21;
    public const int Fridge = 22;
    public const int PhoneUI = 23;
    public const int Poster = 24;
    /// <summary>
    /// Wok shares index 10 with FryPan, so its mask is Masks.FryPan, 1024.
    /// </summary>
    public const int Wok = FryPan;
    /// <summary>
    /// Its bit value would be 1 &lt;&lt; 25 = 33554432.
    /// </summary>
    public const int BackgroundTarget = 25;

    public struct Masks
    {
        /// <summary>
        /// Zero selects no layer; masks combine with |, for example Food | Plate = 8192 + 131072 =
        /// 139264.
        /// </summary>
        public const int Nothing = 0;
        /// <summary>
        /// This is bit 0, not the index 0. Passing an index where a mask is expected picks wrong
        /// layers: Layers.Food, 13, is binary 1101 and selects layers 0, 2 and 3.
        /// </summary>
        public const int Default = 1;
        public const int TransparentFX = 2;
        public const int IgnoreRaycast = 4;
        public const int Water = 16;
        public const int UI = 32;
        public const int VCam = 64;
        public const int OutlineFood = 128;
        public const int Phone = 256;
        public const int PanColliderForFood = 512;
        public const int FryPan = 1024;
        public const int Table = 2048;
        public const int Knife = 4096;
        public const int Food = 8192;
        public const int PostProcess = 16384;
        public const int OnlyForFood = 32768;
        public const int CuttingBoard = 65536;
        public const int Plate = 131072;
        public const int DragPlane = 262144;
        public const int SeasoningBox = 524288;
        public const int SeasoningBoxPlacer = 1048576;
        public const int FridgeFood = 2097152;
        public const int Fridge = 4194304;
        public const int PhoneUI = 8388608;
        /// <summary>
        /// 16777216 is 1 &lt;&lt; 24, the highest mask here.
        /// </summary>
        public const int Poster = 16777216;
    }
}
