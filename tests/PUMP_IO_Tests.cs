/*
 * Checks the text side of PUMP_IO. The decoder takes the '^'-separated fields that follow the
 * "!INF:" header. The CRC check compares the four hex digits after '|' with the CRC-16 of the
 * characters after index 0 up to '|'.
 */
using CalteTix;
using Xunit;

namespace Tests
{
    public class PUMP_IO_Tests
    {
        [Fact]
        public void Decoder_Pump_INF_Message_splits_the_13_fields_after_the_header()
        {
            // The '|' and the text after it are left out of Latest_Log_Entry, as the last
            // assertion shows.
            PUMP_IO.PUMP_INF Inf = new PUMP_IO().Decoder_Pump_INF_Message("!INF:SN4711^0^CONT^12.5^ml/h^Heparin^250^ml^35^mmHg^01:20^EVT^Rate changed|B147");

            Assert.Equal("SN4711", Inf.Serial_Number);
            Assert.Equal("0", Inf.Alarm_Notification);
            Assert.Equal("CONT", Inf.INF_Mode);
            Assert.Equal("12.5", Inf.INF_Rate_Value);
            Assert.Equal("ml/h", Inf.INF_Rate_Unit);
            Assert.Equal("Heparin", Inf.Drug_Name);
            Assert.Equal("250", Inf.INF_VI_Value);
            Assert.Equal("ml", Inf.INF_VI_Unit);
            Assert.Equal("35", Inf.INF_Pressure_Value);
            Assert.Equal("mmHg", Inf.INF_Pressure_Unit);
            Assert.Equal("01:20", Inf.INF_Time_Remain);
            Assert.Equal("EVT", Inf.Log_Type);
            Assert.Equal("Rate changed", Inf.Latest_Log_Entry);
        }

        [Fact]
        public void Decoder_Pump_INF_Message_leaves_the_fields_after_a_truncation_empty()
        {
            // The message is cut inside the third field: that field keeps the partial "CO", and
            // the missing fields come back as empty strings rather than null.
            PUMP_IO.PUMP_INF Inf = new PUMP_IO().Decoder_Pump_INF_Message("!INF:SN4711^0^CO");

            Assert.Equal("SN4711", Inf.Serial_Number);
            Assert.Equal("CO", Inf.INF_Mode);
            Assert.Equal("", Inf.INF_Rate_Value);
            Assert.Equal("", Inf.Latest_Log_Entry);
        }

        [Fact]
        public void Check_CRC_Error_accepts_the_CRC_of_the_characters_after_index_0()
        {
            PUMP_IO Pump = new PUMP_IO();
            // Each CRC test builds the lookup table before it checks a message.
            Pump.CRC_CCITT_TABLE();

            // 0x29B1 is the published check value of CRC-16 (poly 0x1021, init 0xFFFF) for "123456789".
            Assert.False(Pump.Check_CRC_Error("X123456789|29B1"));
        }

        /// <summary>
        /// The cases in order are no CRC part, three hex digits, a non-hex digit, a character above
        /// 0xFF in the checked text, and a well-formed but wrong value. Each must return true.
        /// </summary>
        [Theory]
        [InlineData("X123456789")]
        [InlineData("X123456789|29B")]
        [InlineData("X123456789|29G1")]
        [InlineData("X12345678\u0100|29B1")]
        [InlineData("X123456789|29B2")]
        public void Check_CRC_Error_reports_a_malformed_or_mismatched_message(string Message)
        {
            PUMP_IO Pump = new PUMP_IO();
            Pump.CRC_CCITT_TABLE();

            Assert.True(Pump.Check_CRC_Error(Message));
        }
    }
}
