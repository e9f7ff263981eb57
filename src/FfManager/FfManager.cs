/*
 * Returns an int's absolute value branch-free; int.MinValue comes back unchanged.
 */
namespace FfManager
{
    public class FfManager
    {
        public static int Abs(int a)
        {

            return (a ^ a >> 31) - (a >> 31);
        }

    }
}
