// The YarnSpinner namespace, imported by BaseView without using a type from it.

namespace YarnSpinner
{
    internal static class YarnSpinnerNamespace
    {
    }
}
