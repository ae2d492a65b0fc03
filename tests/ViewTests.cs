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
            Assert.Equal("Eva", backend.Api.Store.customers.Single().name);
        }

        [Fact]
        public void Sign_up_needs_the_terms_accepted()
        {
            using var backend = new Backend();
            using var phone = backend.Phone();
            phone.Do("tap btn_register_mail").Expect("Crear Cuenta");
            foreach (var (line, text) in new[] { (4, "Eva"), (6, "Mora"), (8, "secreto"), (10, "eva@mail.example"), (12, "5553000001") })
                phone.Do($"type {line} {text}");
            phone.Do("tap btn_register_create").Expect("alert:");
            Assert.Empty(backend.Api.Store.customers);
        }

        [Fact]
        public void Sign_up_with_facebook()
        {
            using var backend = new Backend();
            using var phone = backend.Phone(("MELDETIA_FACEBOOK", "1234567,fb@mail.example"));
            phone.Do("tap copy_login").Do("tap Entrar con Facebook").Expect("fb@mail.example");
        }

        [Fact]
        public void An_associate_logs_in_and_sees_his_menu()
        {
            using var backend = new Backend();
            using var phone = backend.Staff("ana@asociados.example", "ana123");
            phone.Do("menu").Expect("row: Actividad").Expect("row: Historial").Expect("row: Mi cuenta");
            Assert.DoesNotContain("row: Asociados", phone.Since);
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
                phone.KeepsData = true;
            }
            using var again = backend.Phone(("MELDETIA_DATA", folder));
            again.Do("tap copy_login").Expect("entry: Usuario: ana@asociados.example").Expect("entry: Contraseña: ******");
        }
    }
}
