using System;
using MeldeTia.Api;

namespace MeldeTia.Tests
{
    /// <summary>
    /// The API stand-in on a free port, and the steps that many flows begin with.
    /// </summary>
    public sealed class Backend : IDisposable
    {
        public int Port { get; } = ServiceTests.FreePort();
        public ApiServer Api { get; }

        public Backend()
        {
            Api = new ApiServer(Port);
        }

        public Phone Phone(params (string, string)[] settings) => new Phone(Port, settings);

        /// <summary>A customer signs up by e-mail and lands on the categories.</summary>
        public Phone Customer(string email, params (string, string)[] settings)
        {
            var phone = Phone(settings);
            phone.Do("tap btn_register_mail").Expect("Crear Cuenta");
            foreach (var (line, text) in new[] { (4, "Eva"), (6, "Mora"), (8, "secreto"), (10, email), (12, "5553000001") })
                phone.Do($"type {line} {text}");
            phone.Do("tap gender_male").Do("toggle 18").Do("tap btn_register_create").Expect("row: Cabello");
            return phone;
        }

        /// <summary>An associate or the salon logs in and lands on the activity page.</summary>
        public Phone Staff(string user, string pass, params (string, string)[] settings)
        {
            var phone = Phone(settings);
            phone.Do("tap copy_login").Expect("Iniciar sesión")
                 .Do("type Usuario " + user).Do("type Contraseña " + pass)
                 .Do("tap Iniciar sesión").Expect("== Actividad ==");
            return phone;
        }

        /// <summary>An associate or the salon logs in at a position and switches himself active.</summary>
        public Phone Active(string user, string pass, string gps)
        {
            var phone = Staff(user, pass, ("MELDETIA_GPS", gps));
            phone.Do("tap ico_gl_inactivated").Expect("label: Activo");
            return phone;
        }

        /// <summary>Types Eva's card with this number into the card form on screen.</summary>
        public static Phone TypeCard(Phone phone, string number) =>
            phone.Do("type Nombre Eva Mora").Do("type Tarjeta " + number).Do("type Año 27").Do("type Mes 08").Do("type CVV 123");

        public void Dispose() => Api.Dispose();
    }
}
