/*
 * Connects once to Redis, subscribes to one channel whose incoming messages are written to the
 * info log, and publishes JSON-serialized messages to that same channel. Subscribe should run
 * first, since it stores the channel name and creates the shared connection that Publish reuses.
 * Exceptions in either method are logged as fatal and not rethrown.
 */
using log4net;
using MongoDB.Driver;
using MongoDB.Bson;
using DoctorServer.Models;

using System.ServiceModel;
using System.ServiceModel.Channels;
using Newtonsoft.Json;
using StackExchange.Redis;
using System;

namespace DoctorServer.Controllers
{
    public static class PubSubLogProvider
    {
        private static string RedisConnectionString;
        private static string ChatChannel = string.Empty;
        private static ConnectionMultiplexer connection;
        private static ISubscriber pubsub; 
        private static string MongoConnectionString;
        private static string MongoDatabase;
        private static readonly ILog log = LogManager.GetLogger(typeof(PubSubLogProvider));

        public static void Subscribe(string _RedisConnectionString, string _channel)
        {
            try
            {
                RedisConnectionString = _RedisConnectionString;
                ChatChannel = _channel;
                // Later calls keep the first connection and subscription; only the stored
                // connection string and channel fields change.
                if (connection == null)
                {
                    connection = ConnectionMultiplexer.Connect(RedisConnectionString);
                }
                if (pubsub == null)
                {
                    pubsub = connection.GetSubscriber();
                    pubsub.Subscribe(ChatChannel, (channel, message) => { MessageAction(message); });
                }
            }
            catch (Exception exp)
            {
                log.Fatal(exp);
            }
        }

        /// <summary>
        /// Receives the Redis message converted to a string by the subscription handler.
        /// </summary>
        private static void MessageAction(string message)
        {
            log.Info(message);
        }

        public static void Publish(PubSubBaseMessage baseMessage)
        {
            try
            {
                // Creates the subscriber and subscribes here only when Subscribe has not already
                // done so.
                if (pubsub == null)
                {
                    pubsub = connection.GetSubscriber();
                    pubsub.Subscribe(ChatChannel, (channel, message) => { MessageAction(message); });
                }
                string serialized = JsonConvert.SerializeObject(baseMessage);
                pubsub.Publish(ChatChannel, serialized);
            }
            catch (Exception exp)
            {
                log.Fatal(exp);
            }
        }
        
    }
}
