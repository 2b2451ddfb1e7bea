// Stand-in for the language platform's input/output contracts (Garletor.LanguagePlatform.IO): a receiver
// of the events of a unit stream.
using Garletor.LanguagePlatform.IO.Streams;

namespace Garletor.LanguagePlatform.IO
{
    public interface IEventReceiver
    {
        void Emit(Event e);
    }
}
