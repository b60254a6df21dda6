/*
 * An output device whose constructors and Dispose do nothing; GetOutputSizePixel returns the
 * stored aSize value.
 */
namespace FrameWork
{
    public class VirtualDevice : OutputDevice
    {
        private Size aSize;

        public VirtualDevice(){
        }

        public VirtualDevice(OutputDevice OutDev) 
        {
        }

        public Size GetOutputSizePixel()
        {
            return aSize;
        }

        public void Dispose() 
        {
        }
    }
}
