// Stand-in for UniRx, the reactive extensions for Unity, which isn't served here: its
// ReactiveProperty hands on to that of R3, UniRx's successor.
namespace UniRx
{
    public class ReactiveProperty<T> : R3.ReactiveProperty<T>
    {
    }
}
