/*
 * Holds the message kinds and the Prism events passed through the shared aggregator. Each event
 * class fixes its payload type by its generic argument: a TrackedMessage, a bool, or a dictionary
 * of counts. Publishers and subscribers reach an event by calling GetEvent with its class.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;

namespace Infrastucture.EventNames
{
    public enum MessageType
    {
        Error,
        Debug,
        Exception,
        MessageSystemSignal
    }

    /// <summary>
    /// 程序内传递的消息
    /// </summary>
    public class TrackedMessage
    {
        public string Title { get; private set; }
        public MessageType MessageType { get; private set; }
        public Exception Exception { get; private set; }

        /// <summary>
        /// exception is optional and stays null for messages that have none.
        /// </summary>
        public TrackedMessage(string title, MessageType messageType, Exception exception = null)
        {
            Title = title;
            MessageType = messageType;
            Exception = exception;
        }
    }

    public class SendMessageEvent : CompositePresentationEvent<TrackedMessage>
    {
    }

    /// <summary>
    /// The payload tells whether the login succeeded.
    /// </summary>
    public class LoginNotify : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// The payload counts the "waiting" and "failed" images.
    /// </summary>
    public class ImageUploadingStatusEvent : CompositePresentationEvent<Dictionary<string, int>>
    {
    }

    /// <summary>
    /// Carries the same dictionary payload type as ImageUploadingStatusEvent.
    /// </summary>
    public class ImageUploadSuccessStatusEvent : CompositePresentationEvent<Dictionary<string, int>>
    {
    }
}
