/*
 * Drives the app's screens through a Phone that takes text commands (tap, type, menu, yes, no,
 * wait) and checks lines such as "row:", "alert:" or "entry:" with Expect. Since is searched for
 * lines that must not appear. Each test builds its own Backend, whose Api Store is inspected for
 * what reached the server, and disposes it with its phones through using. Backend.Customer, Staff
 * and Active start from a signed-up customer or a logged-in associate. Extra name/value pairs
 * given to a phone set device inputs such as the data folder or camera file. Disposing Backend.Api
 * partway through a test cuts the app off from the API, and the no-network cases are built this
 * way.
 */
using System.Linq;
using Xunit;

namespace MeldeTia.Tests
{
    /// <summary>The screens reached from the app's start, against the API stand-in.</summary>
    public class ViewTests
    {
        [Fact]
        public void Sign_up_by_email_opens_the_customers_menu()
        {
            using var backend = new Backend();
            using var phone = backend.Customer("eva@mail.example");
            phone.Do("menu").Expect("row: Categorías").Expect("row: Mapa").Expect("row: Datos fiscales").Expect("button: Cerrar sesión");
            // Customer receives only an email, yet one customer named Eva is stored, so the helper
            // fills in the rest of the sign-up form.
            Assert.Equal("Eva", backend.Api.Store.customers.Single().name);
        }

        [Fact]
        public void Sign_up_needs_the_terms_accepted()
        {
            using var backend = new Backend();
            using var phone = backend.Phone();
            phone.Do("tap btn_register_mail").Expect("Crear Cuenta");
            // The numbers are entry positions on the sign-up form. The terms are never accepted,
            // so creating the account must raise an alert and store no customer.
            foreach (var (line, text) in new[] { (4, "Eva"), (6, "Mora"), (8, "secreto"), (10, "eva@mail.example"), (12, "5553000001") })
                phone.Do($"type {line} {text}");
            phone.Do("tap btn_register_create").Expect("alert:");
            Assert.Empty(backend.Api.Store.customers);
        }

        [Fact]
        public void Sign_up_with_facebook()
        {
            using var backend = new Backend();
            // MELDETIA_FACEBOOK supplies a comma-separated id and email for the Facebook login,
            // and that email must show up afterwards.
            using var phone = backend.Phone(("MELDETIA_FACEBOOK", "1234567,fb@mail.example"));
            phone.Do("tap copy_login").Do("tap Entrar con Facebook").Expect("fb@mail.example");
        }

        [Fact]
        public void An_associate_logs_in_and_sees_his_menu()
        {
            using var backend = new Backend();
            using var phone = backend.Staff("ana@asociados.example", "ana123");
            phone.Do("menu").Expect("row: Actividad").Expect("row: Historial").Expect("row: Mi cuenta");
            // Associates must get no Asociados row in their menu.
            Assert.DoesNotContain("row: Asociados", phone.Since);
        }

        [Fact]
        public void An_associate_goes_active_where_the_phone_is()
        {
            using var backend = new Backend();
            // With no position known, the associate is told so and stays inactive.
            using (var ana = backend.Staff("ana@asociados.example", "ana123"))
                ana.Do("tap ico_gl_inactivated").Expect("alert: Lo Sentimos: No podemos obtener tu ubicación");
            // Availability is stored as the string "0" or "1".
            Assert.Equal("0", backend.Api.Store.associates.First().availability);
            // South of the equator is a position like any other.
            using var south = backend.Active("ana@asociados.example", "ana123", "-34.6037,-58.3816");
            // Active's third argument is the phone's position as latitude,longitude; the negative
            // latitude must be stored unchanged.
            Assert.Equal(-34.6037, backend.Api.Store.associates.First().latitude);
        }

        [Fact]
        public void A_wrong_password_is_refused()
        {
            using var backend = new Backend();
            using var phone = backend.Phone();
            phone.Do("tap copy_login").Do("type Usuario ana@asociados.example").Do("type Contraseña mala")
                 .Do("tap Iniciar sesión").Expect("alert: Error: Usuario o contraseña incorrectos.");
        }

        [Fact]
        public void The_login_is_filled_in_at_the_next_start()
        {
            using var backend = new Backend();
            string folder;
            using (var phone = backend.Staff("ana@asociados.example", "ana123"))
            {
                folder = phone.DataFolder;
                // Keeps the phone's data folder after dispose so that the next phone can start
                // from it.
                phone.KeepsData = true;
            }
            // The password is kept in the phone's secure store, not in the app's database.
            Assert.DoesNotContain("ana123", System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "MeldeTia.db3"), System.Text.Encoding.Latin1));
            // MELDETIA_DATA makes the new phone reuse that folder, so the login page shows the
            // saved user and a masked password.
            using var again = backend.Phone(("MELDETIA_DATA", folder));
            again.Do("tap copy_login").Expect("entry: Usuario: ana@asociados.example").Expect("entry: Contraseña: ******");
        }
    
        [Fact]
        public void Reset_the_password_by_phone()
        {
            using var backend = new Backend();
            // The customer is added to the store directly so the reset finds this phone; the SMS
            // must then contain the stored password.
            backend.Api.Store.customers.Add(new User { idCustom = 1, phone = "5553000001", email = "eva@mail.example", password = "secreto" });
            using var phone = backend.Phone();
            // A non-numeric phone is refused with an alert, answered with yes, before the real
            // number is sent; the Reenviar label appears once sending succeeds.
            phone.Do("tap copy_login").Do("tap ¿Olvidaste tu contraseña?").Expect("entry: Telefono")
                 .Do("type Telefono abc").Do("tap Enviar").Expect("alert: Formato Invalido").Do("yes")
                 .Do("type Telefono 5553000001").Do("tap Enviar").Expect("label: Reenviar");
            var sms = backend.Api.Store.sms.Single();
            Assert.Equal("5553000001", sms.phone);
            Assert.Contains("secreto", sms.message);
        }

        [Fact]
        public void At_most_two_services_of_a_category()
        {
            using var backend = new Backend();
            using var phone = backend.Customer("eva@mail.example");
            // Rows 1 to 3 of the Cabello services are picked, and requesting must refuse a third
            // service.
            phone.Do("tap Cabello").Expect("row: Free | Lavado").Do("tap 1").Do("tap 2").Do("tap 3").Do("tap ico_gl_btn_solicita")
                 .Expect("alert: Mensaje: Por favor, seleccione maximo 2 servicios.");
        }

        [Fact]
        public void A_salon_from_the_map_to_its_services_and_the_pay_page()
        {
            using var backend = new Backend();
            using var phone = backend.Customer("eva@mail.example");
            // Goes from the salon's map pin to its services; requesting Peinado opens the pay page
            // with that service named on it.
            phone.Do("menu").Do("tap Mapa").Expect("pin: Salón Roma")
                 .Do("tap Salón Roma").Expect("row: Peinado").Do("tap Peinado").Expect("image:")
                 .Do("tap ico_gl_btn_solicita").Expect("== Pagar Servicio ==").Expect("label: Peinado");
        }

        [Fact]
        public void The_map_shows_the_active_professionals()
        {
            using var backend = new Backend();
            // The customer has requested nothing yet, so the map looks around the position 0, 0.
            using var ana = backend.Active("ana@asociados.example", "ana123", "0.05,0.05");
            using var phone = backend.Customer("eva@mail.example");
            phone.Do("menu").Do("tap Mapa").Do("tap Profesionales").Expect("pin: Ana").Do("tap Ana");
            // Gives whatever tapping Ana sets off time to run, then checks that no exception was
            // shown.
            System.Threading.Thread.Sleep(2000);
            Assert.DoesNotContain("exception:", phone.Since);
            // With no network the map's places do not load, and it says so.
            backend.Api.Dispose();
            // With the API gone, opening the map again must show an Exception alert.
            phone.Do("menu").Do("tap Mapa").Expect("alert: Exception");
        }

        [Fact]
        public void Cards_are_checked_added_and_deleted()
        {
            using var backend = new Backend();
            using var phone = backend.Customer("eva@mail.example");
            // TypeCard fills the card fields and returns the phone for chaining. A number one
            // digit off the accepted one must be refused with an alert and leave no card stored.
            Backend.TypeCard(phone.Do("menu").Do("tap Mi cuenta").Do("tap Pago").Expect("entry: CVV"), "4111111111111112")
                   .Do("tap Registrar Tarjeta").Expect("alert:").Do("yes");
            Assert.Empty(backend.Api.Store.cards);
            Backend.TypeCard(phone, "4111111111111111")
                   .Do("tap Registrar Tarjeta").Expect("row: **** **** **** 1111").Do("tap card_delete").Expect("tab: Pago");
            Assert.DoesNotContain("row: ****", phone.Do("wait 2").Since);
            // Deleting leaves the card in the store with status 1 instead of removing it, and
            // after a wait no masked card row remains.
            Assert.Equal(1, backend.Api.Store.cards.Single().status);
        }

        [Fact]
        public void Fiscal_data_are_saved()
        {
            using var backend = new Backend();
            using var phone = backend.Customer("eva@mail.example");
            // Calle and Colonia are addressed by label, while the postal code entry is addressed
            // by its position 8.
            phone.Do("menu").Do("tap Datos fiscales").Expect("entry: Calle")
                 .Do("type Calle Madero").Do("type Colonia Centro").Do("type 8 06000").Do("tap Guardar Datos")
                 .Expect("alert: Actualizacion Exitosa");
            Assert.Equal("Madero", backend.Api.Store.customers.Single().street);
        }

        [Fact]
        public void The_account_is_saved_from_the_personal_tab_once_its_interior_number_is_numeric()
        {
            using var backend = new Backend();
            using var phone = backend.Customer("eva@mail.example");
            phone.Do("menu").Do("tap Mi cuenta").Expect("entry: Teléfono: 5553000001")
                 .Do("type Teléfono 5553999999").Do("type 11 2b").Do("tap Guardar Datos").Expect("Numero interior invalido").Do("yes");
            Assert.Equal("5553000001", backend.Api.Store.customers.Single().phone);
            phone.Do("type 11 2").Do("tap Guardar Datos").Expect("Actualizacion Exitosa");
            Assert.Equal("5553999999", backend.Api.Store.customers.Single().phone);
        }

        [Fact]
        public void A_profile_photo_is_taken_and_uploaded()
        {
            using var backend = new Backend();
            var photo = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllBytes(photo, new byte[] { 1, 2, 3, 4, 5 });
            // MELDETIA_CAMERA hands the app this five-byte file as the photo, and tapping 114.png
            // takes it.
            using var phone = backend.Customer("eva@mail.example", ("MELDETIA_CAMERA", photo));
            phone.Do("menu").Do("tap Mi cuenta").Expect("entry: Correo: eva@mail.example").Do("tap 114.png");
            // Polls up to 100 times at 100 ms, about 10 s in all, for the upload to reach the
            // store.
            for (int i = 0; i < 100 && backend.Api.Store.objects.Count == 0; i++)
                System.Threading.Thread.Sleep(100);
            var stored = Assert.Single(backend.Api.Store.objects);
            Assert.StartsWith("meldetia-customers-photos/1-", stored.Key);
            // The object key must begin with the photos prefix and "1-", and the stored bytes must
            // equal the file's.
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, stored.Value);
            // An upload that fails, here with no network, is reported.
            phone.Expect("image: stream");
            backend.Api.Dispose();
            phone.Do("tap stream").Expect("alert: Exception", 90);
        }

        [Fact]
        public void Logging_out_returns_to_the_login()
        {
            using var backend = new Backend();
            using var phone = backend.Active("ana@asociados.example", "ana123", "19.4330,-99.1350");
            phone.Do("menu").Do("tap Cerrar sesión").Expect("alert: Cancelar").Do("no").Expect("button: Cerrar sesión");
            // Answering no keeps the session, and the associate stays available.
            Assert.Equal("1", backend.Api.Store.associates.First().availability);
            phone.Do("tap Cerrar sesión").Expect("alert: Cancelar").Do("yes").Expect("button: Iniciar sesión")
                 .Do("tap ¿Olvidaste tu contraseña?").Expect("entry: Telefono");
            // Confirming the logout returns to the login page and sets availability back to "0".
            Assert.Equal("0", backend.Api.Store.associates.First().availability);
        }
    }
}
