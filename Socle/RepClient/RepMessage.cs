using System;

namespace RepClient
{
    /// <summary>
    /// Réponse du réplicateur à un envoi
    /// </summary>
    public enum Answers
    {
        /// <summary>
        /// Les instructions ont été reçues et appliquées
        /// </summary>
        ReplicationQueueReceived,
        /// <summary>
        /// Les instructions ont été refusées : rien n'est appliqué
        /// </summary>
        ReplicationError
    }

    public class RepMessage
    {
        public Answers AnswerCode { get; }

        /// <summary>
        /// La raison d'un refus
        /// </summary>
        public string Message { get; }

        public RepMessage(Answers AnswerCode, string Message)
        {
            this.AnswerCode = AnswerCode;
            this.Message = Message;
        }
    }

    public class RepException : Exception
    {
        public RepMessage RepMessage { get; }

        public RepException(RepMessage RepMessage)
            : base("Le réplicateur a refusé les instructions : " + RepMessage.Message)
        {
            this.RepMessage = RepMessage;
        }
    }
}
