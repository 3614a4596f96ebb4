/*
 * Names message kinds. End, End2 and Sink each have ChoiceA and ChoiceB members, End2 also has a
 * Bis form, and Stella runs from one to five plus Coded.
 */
namespace ScourgeBringer
{
    internal enum MessageUIType
    {
        ChallengeRoom,
        EndMessage,
        EndMessageChoiceA,
        EndMessageChoiceB,
        End2Message,
        End2MessageBis,
        End2MessageChoiceA,
        End2MessageChoiceB,
        StellaCoded,
        Stella1,
        Stella2,
        Stella3,
        Stella4,
        Stella5,
        SinkMessage,
        SinkMessageChoiceA,
        SinkMessageChoiceB,
    }
}
