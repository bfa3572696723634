// Stand-in for FFImageLoading.Transformations: the rounding transformation, drawn by no renderer here.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class RoundedTransformation : ITransformation
    {
    }
}
