// Stand-in for the app's web back end: its state, in memory, seeded from seed.json, and the
// work of each route, written from what the app's callers send and read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MeldeTia.Api
{
    public class Login
    {
        public string user { get; set; }
        public string pass { get; set; }
        public int type { get; set; }
        public int idAssociated { get; set; }
        public int idSalon { get; set; }
    }

    public class Sms
    {
        public string phone { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// A service request: 1 pending, 2 accepted, 3 started, 4 finished, 5 cancelled by the
    /// customer, 7 cancelled unanswered, 8 cancelled by the associate or the salon.
    /// </summary>
    public class StoredTransaction
    {
        public int id { get; set; }
        public int idCustom { get; set; }
        public int idAssociated { get; set; }
        public int idSalon { get; set; }
        public int status { get; set; }
        public int cardId { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
        public int qualification { get; set; }
        public DateTime created { get; set; }
        public List<ServiceHistoric> services { get; set; } = new List<ServiceHistoric>();
        public HashSet<int> notified { get; } = new HashSet<int>();
    }

    public class Store
    {
        public List<Category> categories { get; set; } = new List<Category>();
        public List<CategoryService> categoryServices { get; set; } = new List<CategoryService>();
        public List<Salon> salons { get; set; } = new List<Salon>();
        public List<SalonService> salonServices { get; set; } = new List<SalonService>();
        public List<Associated> associates { get; set; } = new List<Associated>();
        public List<Login> logins { get; set; } = new List<Login>();
        public List<User> customers { get; set; } = new List<User>();
        public List<CreditCard> cards { get; set; } = new List<CreditCard>();
        public List<StoredTransaction> transactions { get; set; } = new List<StoredTransaction>();
        public List<Sms> sms { get; set; } = new List<Sms>();
        public Dictionary<string, byte[]> objects { get; } = new Dictionary<string, byte[]>();
        readonly Dictionary<string, List<ServiceRequest>> pushes = new Dictionary<string, List<ServiceRequest>>();

        /// <summary>How far, in km, an available associate may be from the customer.</summary>
        const double NearKm = 20;

        public static Store Seeded() =>
            JsonConvert.DeserializeObject<Store>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));

        public void PutObject(string path, byte[] data) => objects[path] = data;

        /// <summary>The service requests sent to a device since it last asked, each given once.</summary>
        public List<ServiceRequest> TakePush(string token)
        {
            pushes.TryGetValue(token, out var list);
            pushes.Remove(token);
            return list ?? new List<ServiceRequest>();
        }

        public object Handle(string route, JObject body)
        {
            switch (route)
            {
                case "registerClient": return RegisterClient(body);
                case "getCustomers": return Found(customers.Where(c => c.idCustom == (int)body["customId"]).ToList());
                case "updateCustom": return UpdateCustom(body);
                case "recoverPwdUser": return RecoverPassword(body);
                case "getCategories": return Ok(categories);
                case "getCategory": return Ok(categoryServices.Where(s => s.idCat == (int)body["categoryId"]).ToList());
                case "getSalon": return Found(salons.Where(s => s.idSalon == (int)body["idSalon"]).ToList());
                case "manageSalon": return ManageSalon(body);
                case "getActiveSalons": return Ok(salons.Where(s => s.status == "1").ToList());
                case "getSalonServices": return Ok(salonServices.Where(s => s.idSalon == (int)body["idSalon"]).ToList());
                case "loginAssociated": return LoginAssociated(body);
                case "getAssociated": return GetAssociated(body);
                case "getAssociatedDistanceAll": return Ok(Near((double)body["Latitude"], (double)body["Longitude"], null));
                case "getAssociatedDistance": return AssociatedDistance(body);
                case "updateAssociated": return UpdateAssociated(body);
                case "getCards": return Ok(cards.Where(c => c.customId == (int)body["customId"] && c.status == (int)body["status"]).ToList());
                case "insertCard": return InsertCard(body);
                case "updateCard": return UpdateCard(body);
                case "insertTransaction": return InsertTransaction(body);
                case "pushNotification": return PushNotification(body);
                case "getTransaction": return GetTransaction(body);
                case "updateTransaction": return UpdateTransaction(body);
                case "sendSMS": return SendSms((string)body["phone"], (string)body["message"]);
                case "history": return Ok(History(t => t.idCustom == (int)body["customId"]));
                case "historyAssociated": return Ok(History(t => t.idAssociated == (int)body["idAssociated"]));
                case "historySalon": return Ok(History(t => t.idSalon == (int)body["idSalon"]));
                default: throw new RouteNotFoundException(route);
            }
        }

        static OperResult<T> Ok<T>(T data, string message = "OK") => new OperResult<T> { codigo = 0, mensaje = message, data = data };

        static OperResult<T> Fail<T>(int code, string message, T data = default) => new OperResult<T> { codigo = code, mensaje = message, data = data };

        static OperResult<List<T>> Found<T>(List<T> list) => list.Count > 0 ? Ok(list) : Fail(1, "No se encontró el registro.", list);

        object RegisterClient(JObject body)
        {
            var user = body.ToObject<User>();
            if (customers.Any(c => string.Equals(c.email, user.email, StringComparison.OrdinalIgnoreCase)))
                return Fail<string>(1, "El correo ya se encuentra registrado.");
            user.idCustom = customers.Count + 1;
            customers.Add(user);
            return Ok(user.idCustom.ToString());
        }

        object UpdateCustom(JObject body)
        {
            var user = customers.FirstOrDefault(c => c.idCustom == (int)body["idCustom"]);
            if (user == null)
                return Fail<string>(1, "No se encontró el cliente.");
            JsonConvert.PopulateObject(body.ToString(), user, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            return Ok(user.idCustom.ToString());
        }

        object RecoverPassword(JObject body)
        {
            var phone = (string)body["telephone"];
            var customer = customers.FirstOrDefault(c => c.phone == phone);
            var associated = associates.FirstOrDefault(a => a.phone == phone);
            if (customer == null && associated == null)
                return Fail(1, "El teléfono no está registrado.", false);
            var password = customer != null ? customer.password : logins.FirstOrDefault(l => l.idAssociated == associated.idAssociated)?.pass;
            return SendSms(phone, "Recuperación de contraseña de MeldeTia: " + password);
        }

        object SendSms(string phone, string message)
        {
            sms.Add(new Sms { phone = phone, message = message });
            Console.WriteLine($"SMS to {phone}: {message}");
            return Ok(true);
        }

        object ManageSalon(JObject body)
        {
            var salon = salons.FirstOrDefault(s => s.idSalon == (int)body["idSalon"]);
            if (salon == null)
                return Fail(1, "No se encontró el salón.", false);
            salon.availability = (string)body["availability"];
            salon.token = (string)body["token"];
            return Ok(true);
        }

        object LoginAssociated(JObject body)
        {
            var login = logins.FirstOrDefault(l => l.user == (string)body["user"] && l.pass == (string)body["pass"]);
            if (login == null)
                return Fail<LoginAssociated>(1, "Usuario o contraseña incorrectos.");
            return Ok(new LoginAssociated { type = login.type, idAssociated = login.idAssociated, idSalon = login.idSalon });
        }

        object GetAssociated(JObject body)
        {
            if ((int)body["type"] == 3)
                return Ok(associates.Where(a => a.idSalon == (int)body["id"]).ToList());
            var id = (int)(body["idAssociated"] ?? body["customer"]);
            return Found(associates.Where(a => a.idAssociated == id).ToList());
        }

        /// <summary>The available associates within NearKm of a position, nearest first.</summary>
        List<Associated> Near(double latitude, double longitude, StoredTransaction except)
        {
            foreach (var a in associates)
                a.distance = Math.Round(Km(latitude, longitude, a.latitude, a.longitude), 2);
            return associates.Where(a => a.availability == "1" && a.distance <= NearKm && (except == null || !except.notified.Contains(a.idAssociated)))
                             .OrderBy(a => a.distance).ToList();
        }

        static double Km(double lat1, double lon1, double lat2, double lon2)
        {
            double rad(double d) => d * Math.PI / 180;
            var h = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2) + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lon2 - lon1) / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Sqrt(h));
        }

        object AssociatedDistance(JObject body)
        {
            var transaction = transactions.FirstOrDefault(t => t.id == (int)body["idTransaction"]);
            return Ok(Near((double)body["latitude"], (double)body["longitude"], transaction));
        }

        /// <summary>
        /// VM_Activated's body sets the associate's availability, device token and position;
        /// VM_MenuPage's log-out body (idAssociates) makes the associate unavailable.
        /// </summary>
        object UpdateAssociated(JObject body)
        {
            var id = (int)(body["idAssociated"] ?? body["idAssociates"]);
            var associated = associates.FirstOrDefault(a => a.idAssociated == id);
            if (associated == null)
                return id == 0 ? Ok(true) : Fail(1, "No se encontró el asociado.", false);
            if (body["idAssociates"] != null)
            {
                associated.availability = "0";
                return Ok(true);
            }
            associated.availability = (string)body["availability"];
            associated.token = (string)body["token"];
            associated.latitude = (double)body["latitude"];
            associated.longitude = (double)body["longitude"];
            return Ok(true);
        }

        object InsertCard(JObject body)
        {
            var card = body.ToObject<CreditCard>();
            card.cardId = cards.Count + 1;
            card.status = 0;
            cards.Add(card);
            return Ok(true);
        }

        object UpdateCard(JObject body)
        {
            var card = cards.FirstOrDefault(c => c.cardId == (int)body["cardId"]);
            if (card == null)
                return Fail(1, "No se encontró la tarjeta.", false);
            JsonConvert.PopulateObject(body.ToString(), card);
            return Ok(true);
        }

        object InsertTransaction(JObject body)
        {
            int customer = (int)body["idCustomer"];
            if (!cards.Any(c => c.cardId == (int)body["cardId"] && c.customId == customer && c.status == 0))
                return new TransAssciates { codigo = 1, mensaje = "La tarjeta no es válida.", associated = new List<Associated>() };
            var transaction = new StoredTransaction
            {
                id = transactions.Count + 1,
                idCustom = customer,
                idSalon = (int)body["idSalon"],
                status = 1,
                cardId = (int)body["cardId"],
                latitude = (double)body["latitude"],
                longitude = (double)body["longitude"],
                created = DateTime.Now
            };
            var salonIds = Ids((string)body["salonServices"]);
            var categoryIds = Ids((string)body["categoryServices"]);
            transaction.services.AddRange(salonServices.Where(s => salonIds.Contains(s.idRel)).Select(s => new ServiceHistoric
            {
                idRel = s.idRel, idSalon = s.idSalon, nameSalon = s.nameSalon, name = s.name, serviceType = s.serviceType,
                description = s.description, price = s.price, executionTime = s.executionTime, photo = s.photo, isFree = s.isFree
            }));
            transaction.services.AddRange(categoryServices.Where(s => categoryIds.Contains(s.idCatService)).Select(s => new ServiceHistoric
            {
                idRel = s.idCatService, name = s.serviceName, serviceType = s.idCat, description = s.description,
                price = s.priceTotal, executionTime = s.estimatedTime, isFree = s.isFree
            }));
            transactions.Add(transaction);

            var result = new TransAssciates { codigo = 0, mensaje = "OK", data = transaction.id, associated = new List<Associated>() };
            if (transaction.idSalon != 0)
                Push((string)body["token"], transaction, 0);
            else
                result.associated = Near(transaction.latitude, transaction.longitude, null).Where(a => !string.IsNullOrEmpty(a.token)).ToList();
            return result;
        }

        static List<int> Ids(string text) =>
            (text ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();

        void Push(string token, StoredTransaction transaction, int idAssociated)
        {
            if (string.IsNullOrEmpty(token))
                return;
            if (!pushes.TryGetValue(token, out var list))
                pushes[token] = list = new List<ServiceRequest>();
            list.Add(new ServiceRequest
            {
                idTransaction = transaction.id,
                idCustom = transaction.idCustom,
                idSalon = transaction.idSalon,
                idAssociated = idAssociated,
                latitudeC = (decimal)transaction.latitude,
                longitudeC = (decimal)transaction.longitude,
                cost = transaction.services.Sum(s => s.price),
                services = string.Join("|", transaction.services.Select(s => s.name)),
                timeAprox = transaction.services.Sum(s => s.executionTime)
            });
        }

        object PushNotification(JObject body)
        {
            var transaction = transactions.FirstOrDefault(t => t.id == (int)body["idTransaction"]);
            var token = (string)body["token"];
            if (transaction == null)
                return Fail(1, "No existe la transacción.", false);
            var associated = associates.FirstOrDefault(a => a.token == token);
            Push(token, transaction, associated?.idAssociated ?? 0);
            if (associated != null)
                transaction.notified.Add(associated.idAssociated);
            return Ok(true);
        }

        object GetTransaction(JObject body)
        {
            var t = transactions.FirstOrDefault(x => x.id == (int)body["value"]);
            if (t == null)
                return Fail<Transaction>(1, "No existe la transacción.");
            return Ok(new Transaction
            {
                idTransaccion = t.id, idCustom = t.idCustom, idAssociated = t.idAssociated, idSalon = t.idSalon,
                latitudeC = t.latitude, longitudeC = t.longitude, idCard = t.cardId, qualificationC = t.qualification,
                statusTransaction = t.status.ToString()
            });
        }

        /// <summary>
        /// The callers send the transaction, status, associate and rating under several names.
        /// Answers: 0 done; 1 no such transaction; 2 already accepted; 3 not possible now; 5 or 9
        /// a start or finish of one cancelled by the customer or by the associate; 7 a cancelled
        /// one accepted, or an accepted one cancelled for no answer.
        /// </summary>
        object UpdateTransaction(JObject body)
        {
            var id = (int)(body["idTransaction"] ?? body["id"] ?? body["IdTransaction"]);
            var t = transactions.FirstOrDefault(x => x.id == id);
            if (t == null)
                return Fail(1, "No existe la transacción.", false);
            var statusToken = body["status"] ?? body["Status"] ?? body["estado"];
            int status = statusToken == null || !int.TryParse((string)statusToken, out var s) ? t.status : s;
            var associatedToken = body["idAssociated"] ?? body["IdAssociated"] ?? body["id_service"];
            int associated = associatedToken == null ? 0 : (int)associatedToken;
            var rating = body["califcacion"] ?? body["Qualification"] ?? body["qualification"] ?? body["rating"];

            bool cancelled = t.status == 5 || t.status == 7 || t.status == 8;
            int code = 0;
            if (status != t.status)
            {
                switch (status)
                {
                    case 2: code = t.status == 1 ? 0 : cancelled ? 7 : 2; break;
                    case 7: code = t.status == 1 ? 0 : cancelled ? 0 : 7; break;
                    case 3: code = t.status == 2 ? 0 : t.status == 8 ? 9 : cancelled ? 5 : 3; break;
                    case 4: code = t.status == 3 ? 0 : t.status == 8 ? 9 : cancelled ? 5 : 3; break;
                    case 5: code = t.status >= 1 && t.status <= 3 ? 0 : 3; break;
                    case 8: code = t.status == 2 || t.status == 3 ? 0 : 3; break;
                    default: code = 3; break;
                }
                if (code != 0)
                    return Fail(code, "No se pudo actualizar el servicio.", false);
                if (!cancelled)
                    t.status = status;
                if (status == 2 && associated != 0)
                    t.idAssociated = associated;
            }
            if (rating != null && (int)rating > 0)
                t.qualification = (int)rating;
            return Ok(true);
        }

        List<HistoricItem> History(Func<StoredTransaction, bool> whose) =>
            transactions.Where(whose).OrderByDescending(t => t.id).Select(Item).ToList();

        HistoricItem Item(StoredTransaction t)
        {
            var salon = salons.FirstOrDefault(s => s.idSalon == t.idSalon) ?? new Salon();
            var associated = associates.FirstOrDefault(a => a.idAssociated == t.idAssociated) ?? new Associated();
            var customer = customers.FirstOrDefault(c => c.idCustom == t.idCustom) ?? new User();
            return new HistoricItem
            {
                Historic = new Historic
                {
                    idTransaction = t.id,
                    status = t.status.ToString(),
                    date = t.created.ToString("yyyy-MM-dd HH:mm"),
                    createDate = t.created,
                    noService = t.id.ToString(),
                    noFolio = t.id.ToString(),
                    description = string.Join(", ", t.services.Select(s => s.name)),
                    price = t.services.Sum(s => s.price).ToString(),
                    customName = customer.name,
                    salonName = salon.name,
                    urlPhotoSalon = salon.photo,
                    associatedName = associated.name,
                    urlPhotoAssociated = associated.photo,
                    idCustom = t.idCustom,
                    idAssociated = t.idAssociated,
                    idSalon = t.idSalon,
                    qualification = t.qualification,
                    latitude_c = t.latitude,
                    longitude_c = t.longitude,
                    latitude_a = associated.latitude,
                    longitude_a = associated.longitude,
                    cash = 0
                },
                Salon = salon,
                Associated = associated,
                Customer = customer,
                ServiceHistoric = t.services
            };
        }
    }
}
