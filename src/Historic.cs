/*
 * Plain data holders with public get/set properties and empty constructors. Historic carries one
 * transaction's record: ids, display text, nullable timestamps, two coordinate pairs and a cash
 * flag. ServiceHistoric describes one service line. HistoricItem groups a Historic with its Salon,
 * Associated, User customer and a list of ServiceHistoric, and it is the object Page_ServiceDetail
 * receives.
 */
using System;
using System.Collections.Generic;
using MeldeTia;
using Newtonsoft.Json;
using Acr.UserDialogs;

namespace MeldeTia
{
		public class Historic
		{
				public Historic ()
				{
				}

				public int idTransaction { get; set; }
				public string serviceType { get; set; }
				public string customName { get; set; }
				public string noService { get; set; }
				public string date { get; set; }
				public string noFolio { get; set; }
				public string description { get; set; }
				/// <summary>
				/// Price is a string here, while ServiceHistoric.price is a decimal, so the two
				/// cannot be compared without parsing.
				/// </summary>
				public string price { get; set; }
				public string status { get; set; }
				public string salonName { get; set; }
				public string urlPhotoSalon { get; set; }
				public string associatedName { get; set; }
				public string urlPhotoAssociated { get; set; }
				public int idCustom { get; set; }
				public int idAssociated { get; set; }
				public int idSalon { get; set; }
				public int idService { get; set; }
				public int idRel { get; set; }
				/// <summary>
				/// These five timestamps are nullable, so each can be absent (null) instead of
				/// defaulting to DateTime.MinValue.
				/// </summary>
				public DateTime? createDate { get; set; }
				public DateTime? assignDate { get; set; }
				public DateTime? initDate { get; set; }
				public DateTime? cancelDate { get; set; }
				public DateTime? rejectDate { get; set; }
				public int qualification { get; set; }
				/// <summary>
				/// Two latitude/longitude pairs stored as doubles; an unset pair reads as 0,0, not
				/// null.
				/// </summary>
				public double latitude_c { get; set; }
				public double longitude_c { get; set; }
				public double latitude_a { get; set; }
				public double longitude_a { get; set; }
				public string alternAddress { get; set; }
                public int cash { get; set; }
		}

		public class ServiceHistoric
		{
				public ServiceHistoric ()
				{
				}

				public int idRel { get; set; }
				public int idSalon { get; set; }
				public string nameSalon { get; set; }
				public string name { get; set; }
				/// <summary>
				/// serviceType is an int here but a string in Historic.
				/// </summary>
				public int serviceType { get; set; }
				public string description { get; set; }
				public decimal price { get; set; }
				public int executionTime { get; set; }
				public string photo { get; set; }
				public int isFree { get; set; }

		}

		public class HistoricItem
		{
				public HistoricItem ()
				{
				}

				public Historic Historic { get; set; }
				public Salon Salon { get; set; }
				public Associated Associated { get; set; }
				public User Customer { get; set; }
				/// <summary>
				/// This list has no initializer and starts as null, so assign it or check for null
				/// before iterating.
				/// </summary>
				public List<ServiceHistoric> ServiceHistoric { get; set; }
		}

}
