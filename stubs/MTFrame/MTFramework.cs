// Stand-in for the maker's framework (MTFrame): GameApplication aliases MTFramework.Event but never
// uses it, so it is an empty type.
namespace MTFrame
{
    public class MTFramework
    {
        public class Event
        {
        }
    }
}
