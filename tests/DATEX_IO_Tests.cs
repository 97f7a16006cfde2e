/*
 * Checks the monitor side of DATEX_IO byte by byte. It covers the request frame built from the
 * current header and subrecord, and the length stamping, checksum and 7E/7D escaping done by
 * CheckSum_7E_Cod. It also covers the little-endian layout written by Header_to_Byte and the fixed
 * offsets at which Byte_to_BASIC and Byte_to_EXT2 read a 278-byte record.
 */
using System;
using DATEX_SAD;
using Xunit;

namespace Tests
{
    public class DATEX_IO_Tests
    {
        [Fact]
        public void Request_frame_holds_the_header_the_ext2_request_and_the_checksum()
        {
            DATEX_IO Datex = new DATEX_IO();

            Byte[] Frame = Datex.CheckSum_7E_Cod(Datex.Header_to_Byte(Datex.Curr_D_Header()), Datex.Subrecord_to_Byte(Datex.Curr_D_Subrecord()));

            // Flag, length 49, 14 zero bytes, descriptors 0 and 1 (type 0xFF), six zero descriptors,
            // request 01 FF FF 04 00 00 00 00 00, checksum (0x31 + 3 * 0xFF + 0x01 + 0x04) & 0xFF, flag.
            Assert.Equal("7E-31-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-FF-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-01-FF-FF-04-00-00-00-00-00-33-7E", BitConverter.ToString(Frame));
        }

        [Fact]
        public void CheckSum_7E_Cod_stamps_the_length_and_escapes_7E_and_7D_including_the_checksum()
        {
            // Length 5 replaces AA BB, and the checksum (5 + 0x7E + 0x7D + 0x7E) & 0xFF is 0x7E too.
            Byte[] Frame = new DATEX_IO().CheckSum_7E_Cod(new Byte[] { 0xAA, 0xBB, 0x7E }, new Byte[] { 0x7D, 0x7E });

            // AA BB become 05 00, the length written low byte first, where 5 is the three header
            // bytes plus the two subrecord bytes before escaping. Then 7E turns into 7D 5E and 7D
            // into 7D 5D, in the header, the subrecord and the checksum alike, while the outer
            // flags stay bare.
            Assert.Equal("7E-05-00-7D-5E-7D-5D-7D-5E-7D-5E-7E", BitConverter.ToString(Frame));
        }

        [Fact]
        public unsafe void Header_to_Byte_writes_r_time_low_byte_first_and_interleaves_the_descriptors()
        {
            DATEX_IO Datex = new DATEX_IO();
            DATEX_IO.datex_hdr Hdr = Datex.Curr_D_Header();
            Hdr.r_time = 0x01020304;
            Hdr.sr_offset[2] = 0x1234;
            Hdr.sr_type[2] = 0xAB;

            Byte[] Bytes = Datex.Header_to_Byte(Hdr);

            // r_time 0x01020304 lands in bytes 6 to 9 as 04 03 02 01.
            Assert.Equal(new Byte[] { 0x04, 0x03, 0x02, 0x01 }, Bytes[6..10]);
            // Bytes 19 to 24 hold descriptors 1 and 2, three bytes each: the offset low byte
            // first, then the type. Descriptor 1 keeps the default offset 0 and type 0xFF.
            Assert.Equal(new Byte[] { 0x00, 0x00, 0xFF, 0x34, 0x12, 0xAB }, Bytes[19..25]);
        }

        [Fact]
        public void Byte_to_BASIC_reads_the_groups_at_their_offsets()
        {
            // Fields are little-endian: bytes 0 to 3 give time 0x81020304, and byte 7 is the top
            // byte of the ECG status word that starts at byte 4.
            Byte[] Rec = new Byte[278];
            Rec[0] = 0x04; Rec[1] = 0x03; Rec[2] = 0x02; Rec[3] = 0x81;
            Rec[7] = 0x80;
            Rec[10] = 72;
            // 01 80 reads as 0x8001, which as a signed 16-bit value is -32767.
            Rec[26] = 0x01; Rec[27] = 0x80;
            Rec[84] = 80;
            Rec[128] = 98;
            // 2C 01 is 0x012C, which is 300.
            Rec[270] = 0x2C; Rec[271] = 0x01;
            Rec[274] = 7;
            Rec[276] = 0x34; Rec[277] = 0x12;

            DATEX_IO.dri_phdb_basic Var = new DATEX_IO().Byte_to_BASIC(Rec);

            Assert.Equal(0x81020304u, Var.time);
            Assert.Equal(0x80000000u, Var.basic.ecg.hdr.status);
            Assert.Equal(72, Var.basic.ecg.hr);
            Assert.Equal(-32767, Var.basic.p1234_1.sys);
            Assert.Equal(80, Var.basic.nibp.dia);
            Assert.Equal(98, Var.basic.SpO2.SpO2);
            Assert.Equal(300, Var.basic.p56_2.hr);
            Assert.Equal(7, Var.marker);
            Assert.Equal(0x1234, Var.cl_drilvl_subt);
        }

        [Fact]
        public void Byte_to_EXT2_reads_the_groups_at_their_offsets()
        {
            // 10 27 gives time 0x2710, which is 10000. FF FF at byte 98 reads as -1 for bsr, and
            // 0xC0 at byte 205 is the top byte of the eeg2 status word at 202.
            Byte[] Rec = new Byte[278];
            Rec[0] = 0x10; Rec[1] = 0x27;
            Rec[12] = 90;
            Rec[98] = 0xFF; Rec[99] = 0xFF;
            Rec[106] = 45;
            Rec[122] = 60;
            Rec[205] = 0xC0;
            Rec[209] = 3;
            Rec[216] = 9;
            Rec[274] = 2;

            DATEX_IO.dri_phdb_ext2 Var = new DATEX_IO().Byte_to_EXT2(Rec);

            Assert.Equal(10000u, Var.time);
            Assert.Equal(90, Var.ext2.nmt2.nmt_t1);
            Assert.Equal(-1, Var.ext2.eeg.eeg4.bsr);
            Assert.Equal(45, Var.ext2.eeg_bis.bis);
            Assert.Equal(60, Var.ext2.ent.eeg_ent);
            Assert.Equal(0xC0000000u, Var.ext2.eeg2.hdr.status);
            Assert.Equal(3, Var.ext2.eeg2.montage_label_ch_1_m);
            Assert.Equal(9, Var.ext2.eeg2.montage_label_ch_4_p);
            Assert.Equal(2, Var.marker);
        }

        [Fact]
        public void A_record_shorter_than_278_bytes_throws()
        {
            DATEX_IO Datex = new DATEX_IO();

            // At 277 bytes, one short of a record, both decoders throw IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => Datex.Byte_to_BASIC(new Byte[277]));
            Assert.Throws<IndexOutOfRangeException>(() => Datex.Byte_to_EXT2(new Byte[277]));
        }
    }
}
