using System;

namespace MeldeTia
{
    /// <summary>
    /// Body of manageSalon: the salon's availability, its id, the login type and the device token.
    /// </summary>
    public class SalonAvailability<T1, T2, T3, T4>
    {
        public SalonAvailability(T1 availability, T2 idSalon, T3 type, T4 token)
        {
            this.availability = availability;
            this.idSalon = idSalon;
            this.type = type;
            this.token = token;
        }

        public T1 availability { get; set; }
        public T2 idSalon { get; set; }
        public T3 type { get; set; }
        public T4 token { get; set; }
    }

    /// <summary>
    /// Body of updateAssociated: the associate's availability, id, device token and position.
    /// </summary>
    public class AssociatedAvailability<T1, T2, T3, T4, T5>
    {
        public AssociatedAvailability(T1 availability, T2 idAssociated, T3 token, T4 latitude, T5 longitude)
        {
            this.availability = availability;
            this.idAssociated = idAssociated;
            this.token = token;
            this.latitude = latitude;
            this.longitude = longitude;
        }

        public T1 availability { get; set; }
        public T2 idAssociated { get; set; }
        public T3 token { get; set; }
        public T4 latitude { get; set; }
        public T5 longitude { get; set; }
    }

    /// <summary>
    /// A single value sent as a JSON object: {"value": ...}.
    /// </summary>
    public class RequestParameter<T>
    {
        public RequestParameter(T value)
        {
            this.value = value;
        }

        public T value { get; set; }
    }

    public static class FluentExtensions
    {
        /// <summary>
        /// Runs the action on the object and hands the same object on, so a view can be set up
        /// inside an initializer.
        /// </summary>
        public static T Apply<T>(this T self, Action<T> action)
        {
            action(self);
            return self;
        }
    }
}
