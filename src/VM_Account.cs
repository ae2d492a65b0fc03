/*
 * Backs an account page for editing the signed-in person's profile. The constructor starts a load
 * that picks the user, salon or associated service from Globals and copies the result into
 * bindable text properties. The save command validates those properties and sends them through the
 * user service. The camera command takes a picture, uploads it to S3 and passes it to the static
 * menu view model. The property setters raise no notification, so the loader and the upload raise
 * PropertyChanged by name after assigning. The URL of an uploaded photo is kept in urlPhoto until
 * the next save sends it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using Look;
using Xamarin.Forms;
using Amazon;
using Amazon.S3;
using Amazon.S3.Transfer;

namespace MeldeTia
{
    public class VM_Account :INotifyPropertyChanged
    {
        Xamarin.Forms.INavigation Navigation;
        /// <summary>
        /// The three service fields are created directly in the constructor, so every instance
        /// talks to its own service objects.
        /// </summary>
        private readonly IUserServices _userServices;
        private readonly IAssociatedServices _assServices;
        private readonly ISalonServices _salonServices;
        /// <summary>
        /// Replaced by a new TransferUtility on every upload in UpdatePhoto.
        /// </summary>
        TransferUtility transferUtility;
        /// <summary>
        /// The menu of the flyout on screen, which shows the same photo; RootPage sets it.
        /// </summary>
        public static VM_MenuPage VMmenu;
        /// <summary>
        /// Stays null until an upload in UpdatePhoto completes. ExecuteCommand_UpdateUserInfo sends
        /// it as photoURI whatever its value, so a save made without taking a photo sends null.
        /// </summary>
        string urlPhoto;

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no bound view, PropertyChanged has no handlers and is null, so the check avoids a
        /// NullReferenceException.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Start_LoadDefault is async void, so the constructor returns before the data arrives. The
        /// values reach the page later through the PropertyChanged calls inside it.
        /// </summary>
        public VM_Account(INavigation navigation)
        {
            _userServices = new UserServices();
            _assServices = new AssociatedServices();
            _salonServices = new SalonServices();
            Navigation = navigation;
            Start_LoadDefault();
        }
        #endregion
        #region Propierties
        Command command_Camera;
        public Command Command_Camera
        {
            get
            {
                // The command is built on first access and cached, so every binding gets the same
                // instance. Execute returns at the first await inside ExecuteCommand_Camera.
                return command_Camera ?? (command_Camera = new Command(async () =>
                {
                    await ExecuteCommand_Camera();
                }));
            }
        }
        /// <summary>
        /// The PropertyName constants are the strings passed to OnPropertyChanged. They must match
        /// the property names exactly, or the bound view will not refresh.
        /// </summary>
        public const string Command_CameraPropertyName = "Command_Camera";

        Command command_UpdateUserInfo;
        public Command Command_UpdateUserInfo
        {
            get
            {
                return command_UpdateUserInfo ?? (command_UpdateUserInfo = new Command(async () =>
                {
                    await ExecuteCommand_UpdateUserInfo();
                }));
            }
        }
        public const string Command_UpdateUserInfoPropertyName = "Command_UpdateUserInfo";

        string text_Name;
        /// <summary>
        /// Like the other text properties, the setter only stores the value. A change made here
        /// from code reaches the view only if OnPropertyChanged is raised with the matching
        /// constant.
        /// </summary>
        public string Text_Name
        {
            get { return text_Name; }
            set
            {
                text_Name = value;
            }
        }
        public const string Text_NamePropertyName = "Text_Name";

        string text_Apellidos;
        public string Text_Apellidos
        {
            get { return text_Apellidos; }
            set
            {
                text_Apellidos = value;
            }
        }
        public const string Text_ApellidosPropertyName = "Text_Apellidos";

        string text_Telefono;
        public string Text_Telefono
        {
            get { return text_Telefono; }
            set
            {
                text_Telefono = value;
            }
        }
        public const string Text_TelefonoPropertyName = "Text_Telefono";

        string text_mail;
        /// <summary>
        /// Sets and gets the Text_mail property.
        /// </summary>
        public string Text_mail
        {
            get { return text_mail; }
            set
            {
                text_mail = value;
            }
        }
        public const string Text_mailPropertyName = "Text_mail";

        string text_Pass;
        /// <summary>
        /// Sets and gets the Text_Pass property.
        /// </summary>
        public string Text_Pass
        {
            get { return text_Pass; }
            set
            {
                text_Pass = value;
            }
        }
        public const string Text_PassPropertyName = "Text_Pass";

        ImageSource source_Photo;
        public ImageSource Source_Photo
        {
            get { return source_Photo; }
            set
            {
                source_Photo = value;
            }
        }
        public const string Source_PhotoPropertyName = "Source_Photo";

        string text_Colonia;
        public string Text_Colonia
        {
            get { return text_Colonia; }
            set
            {
                text_Colonia = value;
            }
        }
        public const string Text_ColoniaPropertyName = "Text_Colonia";

        string text_Calle;
        public string Text_Calle
        {
            get { return text_Calle; }
            set
            {
                text_Calle = value;
            }
        }
        public const string Text_CallePropertyName = "Text_Calle";

        string text_CP;
        public string Text_CP
        {
            get { return text_CP; }
            set
            {
                text_CP = value;
            }
        }
        public const string Text_CPPropertyName = "Text_CP";

        string text_Nint;
        public string Text_Nint
        {
            get { return text_Nint; }
            set
            {
                text_Nint = value;
            }
        }
        public const string Text_NintPropertyName = "Text_Nint";

        string text_Next;
        public string Text_Next
        {
            get { return text_Next; }
            set
            {
                text_Next = value;
            }
        }
        public const string Text_NextPropertyName = "Text_Next";
        #endregion
        #region Methods

        /// <summary>
        /// Loads in priority order. A nonzero IDCUSTOMER wins over the user type; the salon branch
        /// applies only when there is no customer id; everyone else is read as an associated
        /// person. All three paths fill one User object before the properties are copied from it.
        /// </summary>
        private async void Start_LoadDefault()
        {
            try
            {
                Dialogs.ShowLoading();
                User _user = new User();

                if (Globals.IDCUSTOMER != 0)
                {
                    // A customer's own record, as the fiscal data page reads it.
                    _user = await _userServices.GetUser(1, Globals.IDCUSTOMER);
                }
                else if (Globals.USRTYPE == (int)Persistents.Type_User.Peluquero)
                {
                    // A salon has no surname, password or interior number. Those fields are
                    // blanked, intNum becomes 0 and extNum becomes "0", so the page shows "0" in
                    // both number boxes.
                    var ResSalon = await _salonServices.GetSalon(Globals.IDSALON);
                    _user.name = ResSalon.data.name;
                    _user.lastname = "";
                    _user.phone = ResSalon.data.phone;
                    _user.email = ResSalon.data.email;
                    _user.password = "";
                    _user.colony = ResSalon.data.colony;
                    _user.street = ResSalon.data.street;
                    _user.cp = ResSalon.data.cp;
                    _user.intNum = 0;
                    _user.extNum = "0";
                    _user.photoURI = ResSalon.data.photoURI;
                }
                else {
                    // The request is an anonymous object of type 1 combining the associated id
                    // with the salon id.
                    var associated = new { type = 1, customer = Globals.IDASSOCIATED, idSalon = Globals.IDSALON };
                    var ResAssociated = await _assServices.GetAssociated(associated);

                    _user.name = ResAssociated.data.name;
                    _user.lastname = ResAssociated.data.lastname;
                    _user.phone = ResAssociated.data.phone;
                    _user.email = ResAssociated.data.email;
                    _user.password = "";
                    _user.colony = ResAssociated.data.colony;
                    _user.street = ResAssociated.data.street;
                    _user.cp = ResAssociated.data.cp;
                    _user.intNum = ResAssociated.data.intNum;
                    _user.extNum = ResAssociated.data.extNum;
                    _user.photoURI = ResAssociated.data.photo;
                }

                Text_Name = _user.name;
                Text_Apellidos = _user.lastname;
                Text_Telefono = _user.phone;
                Text_mail = _user.email;
                // No branch returns a real password: the customer branch gets whatever GetUser
                // returns, and the other two set an empty string. The password box therefore
                // usually starts empty, and the save check will reject the form until one is
                // typed.
                Text_Pass = _user.password;
                Text_Colonia = _user.colony;
                Text_Calle = _user.street;
                Text_CP = _user.cp;
                // intNum is numeric but edited as text, so 12 becomes "12".
                // ExecuteCommand_UpdateUserInfo converts it back on save.
                Text_Nint = Convert.ToString(_user.intNum);
                Text_Next = _user.extNum;

                OnPropertyChanged(Text_NamePropertyName);
                OnPropertyChanged(Text_ApellidosPropertyName);
                OnPropertyChanged(Text_TelefonoPropertyName);
                OnPropertyChanged(Text_mailPropertyName);
                OnPropertyChanged(Text_PassPropertyName);
                OnPropertyChanged(Text_PassPropertyName);

                // An empty or null photoURI falls back to an embedded image resource. Otherwise
                // the string is turned into an ImageSource through Xamarin.Forms' string
                // conversion.
                Source_Photo = string.IsNullOrEmpty(_user.photoURI) ? ImageSource.FromResource("MeldeTia.Images.114.png") : (ImageSource)_user.photoURI;
                OnPropertyChanged(Source_PhotoPropertyName);

                OnPropertyChanged(Text_ColoniaPropertyName);
                OnPropertyChanged(Text_CallePropertyName);
                OnPropertyChanged(Text_CPPropertyName);
                OnPropertyChanged(Text_NintPropertyName);
                OnPropertyChanged(Text_NextPropertyName);
                Dialogs.HideLoading();
            }
            catch (Exception e)
            {
                // Any failure in the service calls, including a null data object in a response,
                // lands here. The loading dialog is hidden and the message is shown; the fields
                // keep their earlier values.
                Dialogs.HideLoading();
                await Dialogs.AlertAsync("Exception", e.Message);
            }
        }
        /// <summary>
        /// Checks run in a fixed order: required fields, then email format, then numeric interior
        /// number, then the service call. Only the first failing check is reported. Each branch
        /// hides the loading dialog before its alert so the spinner does not cover it.
        /// </summary>
        private async Task ExecuteCommand_UpdateUserInfo()
        {
            try
            {
                Dialogs.ShowLoading();

                // Colonia, Calle, CP and the exterior number are not required here and may be
                // saved empty.
                if (string.IsNullOrEmpty(Text_Name) ||string.IsNullOrEmpty(Text_Apellidos)||
                    string.IsNullOrEmpty(Text_mail)||
                    string.IsNullOrEmpty(Text_Pass) || string.IsNullOrEmpty(Text_Telefono))
                {
                    Dialogs.HideLoading();
                    await Dialogs.AlertAsync("Por favor, ingrese todos los datos solicitados.", "Información Incompleta");
                }
                else
                {
                    if (!Regex.IsValidEmail(Text_mail))
                    {
                        Dialogs.HideLoading();
                        await Dialogs.AlertAsync("Formato de correo invalido.", "Correo invalido");
                    }
                    else
                    {
                        // This check guards the Convert.ToInt32 below. Text that passes it but is
                        // outside the Int32 range, such as "99999999999", still throws
                        // OverflowException, which the catch block reports.
                        if (!Regex.IsNumeric(Text_Nint))
                        {
                            Dialogs.HideLoading();
                            await Dialogs.AlertAsync("Formato de numero interior invalido.", "Numero interior invalido");
                        }
                        else
                        {
                            // idCustom is always Globals.IDCUSTOMER, even when the profile was
                            // loaded from the salon or associated service. For those users it is
                            // 0.
                            User user = new User { idCustom = Globals.IDCUSTOMER, name = Text_Name, lastname = Text_Apellidos, phone = Text_Telefono, email = Text_mail, password = Text_Pass, cp = Text_CP, street = Text_Calle, colony = Text_Colonia, intNum = Convert.ToInt32(Text_Nint), extNum = Text_Next, photoURI = urlPhoto };
                            OperResult<string> resUpdate = await _userServices.UpdateUser(user);
                            // codigo 0 means success. Any other value shows the service's mensaje
                            // text.
                            if (resUpdate.codigo == 0)
                            {
                                Dialogs.HideLoading();
                                await Dialogs.AlertAsync("Actualizacion Exitosa", "");
                            }
                            else
                            {
                                Dialogs.HideLoading();
                                await Dialogs.AlertAsync("Error", resUpdate.mensaje);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Dialogs.HideLoading();
                await Dialogs.AlertAsync("Exception", e.Message);
            }
        }
        /// <summary>
        /// Exits silently when there is no usable camera or the user cancels, since TakePhotoAsync
        /// then returns null. The loading dialog appears only once a file exists.
        /// </summary>
        private async Task ExecuteCommand_Camera()
        {
            await Plugin.Media.CrossMedia.Current.Initialize();

            // Without a camera, or without photo support, there is no photo to take.
            if (!(Plugin.Media.CrossMedia.Current.IsCameraAvailable &&
                Plugin.Media.CrossMedia.Current.IsTakePhotoSupported))
            {
                return;
            }

            // CompressionQuality is a 0–100 percentage in the media plugin, so 10 produces a
            // heavily compressed image.
            var file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                CompressionQuality = 10,
                Directory = "Sample",
                Name = "test.jpg"
            });

            if (file != null)
            {
                Dialogs.ShowLoading();
                try
                {
                    // The upload runs first. If it throws, the menu page is not updated, and the
                    // page keeps the local preview without a stored URL.
                    await UpdatePhoto(file);
                    await VMmenu.UpdateMenuPage(file);
                }
                catch (Exception e)
                {
                    // A failed upload, for example with no network, is shown like the page's
                    // other failures.
                    await Dialogs.AlertAsync("Exception", e.Message);
                }
                // Runs after both success and a caught failure, so the dialog opened above is
                // always closed.
                Dialogs.HideLoading();
            }
        }


        private async Task UpdatePhoto(Plugin.Media.Abstractions.MediaFile file)
        {
            // The lambda opens the file stream only when the image is loaded. This source is not
            // announced until the end of the method, so the view switches to the new photo only
            // after the upload finishes.
            this.Source_Photo = ImageSource.FromStream(() => file.GetStream());

            // Builds a unique key from the customer id and a GUID in "N" format, which is 32 hex
            // digits with no hyphens. With IDCUSTOMER 42 the key is "42-" plus those digits plus
            // ".png"; for salon or associated users it starts with "0-".
            string photoKey = Globals.IDCUSTOMER + "-" + Guid.NewGuid().ToString("N") + ".png";
            // The storage keys come from the settings, never from the app itself; without them
            // the upload is sent unsigned.
            string _accessKeyId = Environment.GetEnvironmentVariable("MELDETIA_S3_KEY");
            string _secretAccessKeyId = Environment.GetEnvironmentVariable("MELDETIA_S3_SECRET");
            string NameBucket = "meldetia-customers-photos";

            // Only the access key is checked. When it is set, the secret is passed as read, even
            // if that variable is missing.
            var credentials = string.IsNullOrEmpty(_accessKeyId)
                ? (Amazon.Runtime.AWSCredentials)new Amazon.Runtime.AnonymousAWSCredentials()
                : new Amazon.Runtime.BasicAWSCredentials(_accessKeyId, _secretAccessKeyId);
            // With ApiAddress.Base null, the client uses the US East 1 endpoint. Otherwise
            // requests go to that base URL with path-style addressing, where the bucket name is
            // part of the path rather than the host.
            var s3Client = ApiAddress.Base == null
                ? new AmazonS3Client(credentials, RegionEndpoint.USEast1)
                : new AmazonS3Client(credentials, new AmazonS3Config { ServiceURL = ApiAddress.Base, ForcePathStyle = true });

            this.transferUtility = new TransferUtility(s3Client);

            // PublicRead lets anyone fetch the object without credentials, which the plain URL
            // stored in urlPhoto depends on. A second GetStream call is made here for the upload,
            // separate from the preview stream.
            var request = new TransferUtilityUploadRequest
            {
                InputStream = file.GetStream(),
                BucketName = NameBucket,
                CannedACL = S3CannedACL.PublicRead,
                Key = photoKey
            };

            await transferUtility.UploadAsync(request);
            // The URL is recorded only after UploadAsync completes without throwing.
            this.urlPhoto = "https://s3.amazonaws.com/meldetia-customers-photos/" + photoKey;
            OnPropertyChanged(Source_PhotoPropertyName);
        }
        private async Task SaveDataBasePhoto(Plugin.Media.Abstractions.MediaFile file)
        {
        }
        /// <summary>
        /// Copies from the stream's current position to its end through a 16 KB buffer. A 40 KB
        /// stream is read as 16 + 16 + 8 KB until Read returns 0, and an empty stream gives an
        /// empty array. The input stream is not closed; only the MemoryStream is disposed.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }
        #endregion
    }
}
