/*
 * Defines the JSON request and response exchanged with an external time-recorder operation, the
 * commands it accepts and the boolean result callers get back. Each request carries a command,
 * written as its EnumMember string, and a fresh transaction id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Runtime.Serialization;

namespace Integration.TimeRecorderTd.Command
{
	public class Td10ExternalRequest
	{
		[JsonProperty("command", ItemConverterType = typeof(StringEnumConverter), Required = Required.Always)]
		public TimeRecorderCommand Command { get; set; }

		[JsonProperty("trans_id", Required = Required.Always)]
		public string TransactionId { get; set; }

		public Td10ExternalRequest()
		{
			// Every instance gets a new hyphenated GUID string as its trans_id. This includes
			// instances made by the command constructor, which chains to this one through this().
			TransactionId = $"{Guid.NewGuid()}";
		}

		public Td10ExternalRequest(TimeRecorderCommand command) : this()
		{
			Command = command;
		}
	}
	public class Td10ExternalResponse
	{
		[JsonProperty("result")]
		public string Result { get; set; }
		[JsonProperty("message")]
		public string Message { get; set; }
		[JsonProperty("trans_id")]
		public string TransactionId { get; set; }
	}
	public class TimeRecorderTdResult
	{
		public bool Result { get; set; }
		public string ErrorMessage { get; set; }
	}
	[JsonConverter(typeof(StringEnumConverter))]
	public enum TimeRecorderCommand
	{
		/// <summary>
		/// StringEnumConverter writes the EnumMember value, so RemoveAllUsers is sent as
		/// "removeusers", not as its member name.
		/// </summary>
		[EnumMember(Value = "setdate")]
		SetDate = 0,
		
		[EnumMember(Value = "readallpunches")]
		ReadAllPunches = 1,

		[EnumMember(Value = "removeallpunches")]
		RemoveAllPunches = 2,

		[EnumMember(Value = "removeusers")]
		RemoveAllUsers = 3,
		
		[EnumMember(Value = "refreshusers")]
		RefreshUsers = 4,
	}
}
