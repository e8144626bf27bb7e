// Stand-in for UniRx (not served by NuGet here): completes and drops a reactive collection's subject.
using System.Reactive.Subjects;

namespace UniRx
{
    internal static class Subjects
    {
        internal static void Complete<TEvent>(ref Subject<TEvent> subject)
        {
            if (subject == null)
            {
                return;
            }
            Subject<TEvent> s = subject;
            subject = null;
            s.OnCompleted();
            s.Dispose();
        }
    }
}
