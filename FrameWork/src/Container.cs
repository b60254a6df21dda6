/*
 * Declares an empty class that holds no state and has one parameterless constructor.
 */
namespace FrameWork
{
    public class Container
    {
        public Container(){
        }
    }
}
