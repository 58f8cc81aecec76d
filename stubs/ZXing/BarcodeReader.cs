// Stand-in for the Unity build of ZXing.Net's BarcodeReader: the net10 build of the package has only the generic
// reader, which does all the decoding.
namespace ZXing
{
    public class BarcodeReader : BarcodeReaderGeneric { }
}
