/*
 * Converts between the record structs declared here and the little-endian byte layout used on the
 * serial link. To send a request, Curr_D_Header and Curr_D_Subrecord build default header and
 * request values, and Header_to_Byte and Subrecord_to_Byte turn them into 40 and 9 bytes.
 * CheckSum_7E_Cod then joins the two arrays, writes the combined length into the first two bytes,
 * appends a checksum, escapes flag bytes and wraps the result in 0x7E flags. For received data,
 * Byte_to_BASIC and Byte_to_EXT2 read a 278-byte subrecord at fixed offsets into dri_phdb_basic or
 * dri_phdb_ext2, using twoByte_to_Int16 to restore the sign of each 16-bit value. The only shared
 * state is the public flag, record-type and mask fields, which the framing and request builders
 * read.
 */
using System;
using System.IO.Ports;

namespace DATEX_SAD
{
    /// <summary>
    /// Holds the wire structs and the conversion methods as instance members. Each conversion
    /// method computes byte offsets by hand, so the in-memory layout of these structs, which may
    /// include alignment padding, never has to match the packed wire layout.
    /// </summary>
    public class DATEX_IO
    {


        /** General chars purpose **/
        public unsafe struct datex_hdr{
            /// <summary>
            /// Written by Header_to_Byte as bytes 0–1, low byte first. CheckSum_7E_Cod later
            /// overwrites those two bytes with the real frame length, so the value set here does
            /// not reach the wire.
            /// </summary>
            public Int16 r_len;
            public Byte r_nbr;
            public Byte dri_level;
            public UInt16 plug_id;
            /// <summary>
            /// Serialized as four bytes, least significant first, at bytes 6–9 of the header.
            /// </summary>
            public UInt32 r_time;
            public Byte reserved_1;
            public Byte reserved_2;
            public UInt16 reserved_3;
            /// <summary>
            /// Serialized as bytes 14–15; the fixed fields before the sr slots take 16 bytes in
            /// all.
            /// </summary>
            public Int16 r_maintype;
            /// <summary>
            /// Paired with sr_type by index: slot d is written as a 2-byte offset followed by its
            /// 1-byte type, at bytes 16+3d to 18+3d of the header.
            /// </summary>
            public fixed UInt16 sr_offset[8];
            public fixed Byte sr_type[8];
        }

        /// <summary>
        /// Six bytes on the wire: both parsers read status from four little-endian bytes and label
        /// from the next two, at the start of every group that has a header.
        /// </summary>
        public struct group_hdr
        {
            public UInt32 status;
            public UInt16 label;
        }

        public struct ecg_group
        {
            public group_hdr hdr;
            /// <summary>
            /// Like most measurement fields in these groups, this value is read as two
            /// little-endian bytes and passed through twoByte_to_Int16, so values with the top bit
            /// set come out negative.
            /// </summary>
            public Int16 hr;
            public Int16 st1;
            public Int16 st2;
            public Int16 st3;
            public Int16 imp_rr;
        }

        /// <summary>
        /// Fourteen bytes on the wire (6-byte header plus four 2-byte values). basic_phdb holds six
        /// of these, and Byte_to_BASIC reads them with identical code at different offsets.
        /// </summary>
        public struct p_group
        {
            public group_hdr hdr;
            public Int16 sys;
            public Int16 dia;
            public Int16 mean;
            public Int16 hr;
        }

        public struct nibp_group
        {
            public group_hdr hdr;
            public Int16 sys;
            public Int16 dia;
            public Int16 mean;
            public Int16 hr;
        }

        /// <summary>
        /// Eight bytes on the wire. Byte_to_BASIC reads the four instances back to back at
        /// subrecord offsets 90, 98, 106 and 114.
        /// </summary>
        public struct t_group
        {
            public group_hdr hdr;
            public Int16 temp;
        }

        public struct SpO2_group
        {
            public group_hdr hdr;
            public Int16 SpO2;
            public Int16 pr;
            public Int16 ir_amp;
            public Int16 SvO2;
        }

        public struct CO2_group
        {
            public group_hdr hdr;
            public Int16 et;
            public Int16 fi;
            public Int16 rr;
            public Int16 amb_press;
        }

        public struct O2_group
        {
            public group_hdr hdr;
            public Int16 et;
            public Int16 fi;
        }

        public struct N2O_group
        {
            public group_hdr hdr;
            public Int16 et;
            public Int16 fi;
        }

        public struct aa_group
        {
            public group_hdr hdr;
            public Int16 et;
            public Int16 fi;
            public Int16 mac_sum;
        }

        /// <summary>
        /// Twenty-two bytes on the wire, the largest group in basic_phdb, read at subrecord offsets
        /// 182–203.
        /// </summary>
        public struct flow_vol_group
        {
            public group_hdr hdr;
            public Int16 rr;
            public Int16 ppeack;
            public Int16 peep;
            public Int16 pplat;
            public Int16 tv_insp;
            public Int16 tv_exp;
            public Int16 compliance;
            public Int16 mv_exp;
        }

        public struct co_wedge_group
        {
            public group_hdr hdr;
            public Int16 co;
            public Int16 blood_temp;
            public Int16 rhef;
            public Int16 pcwd;
        }

        public struct nmt_group
        {
            public group_hdr hdr;
            public Int16 t1;
            public Int16 tratio;
            public Int16 ptc;
        }

        /// <summary>
        /// Unlike its neighbours, this group has no group_hdr, so Byte_to_BASIC reads its three
        /// values directly from six consecutive bytes (230–235).
        /// </summary>
        public struct ecg_extra_group
        {
            public Int16 hr_ecg;
            public Int16 hr_max;
            public Int16 hr_min;
        }

        public struct svO2_group
        {
            public group_hdr hdr;
            public Int16 svO2;
        }

        /// <summary>
        /// Packed field sizes add up to 270 bytes, which Byte_to_BASIC reads from subrecord offsets
        /// 4 to 273. The declaration order here is the order on the wire; reordering fields would
        /// not change parsing, because the parser uses literal offsets.
        /// </summary>
        public unsafe struct basic_phdb
        {
            public ecg_group ecg;
            public p_group p1234_1;
            public p_group p1234_2;
            public p_group p1234_3;
            public p_group p1234_4;
            public nibp_group nibp;
            public t_group t_1;
            public t_group t_2;
            public t_group t_3;
            public t_group t_4;
            public SpO2_group SpO2;
            public CO2_group CO2;
            public O2_group O2;
            public N2O_group N2O;
            public aa_group aa;
            public flow_vol_group flow_vol;
            public co_wedge_group co_wedge;
            public nmt_group nmt;
            public ecg_extra_group ecg_extra;
            public svO2_group svO2;
            public p_group p56_1;
            public p_group p56_2;
            /// <summary>
            /// Copied byte for byte into the last two bytes of the block (subrecord offsets 272 and
            /// 273).
            /// </summary>
            public fixed Byte reserved[2];
        }

        /// <summary>
        /// Packed size is 48 bytes: header, three 2-byte values, a 4-byte field and sixteen 2-byte
        /// entries.
        /// </summary>
        public struct arrh_ecg_group
        {
            public group_hdr hdr;
            public Int16 hr;
            public Int16 rr_time;
            public Int16 pvc;
            public UInt32 arrh_reserved;
            public unsafe fixed Int16 reserserved[16];
        }

        public struct ecg_12_group
        {
            public group_hdr hdr;
            public Int16 stI;
            public Int16 stII;
            public Int16 stIII;
            public Int16 stAVL;
            public Int16 stAVR;
            public Int16 stAVF;
            public Int16 stV1;
            public Int16 stV2;
            public Int16 stV3;
            public Int16 stV4;
            public Int16 stV5;
            public Int16 stV6;
        }

        /// <summary>
        /// Packed field sizes (48 + 30 + 192) add up to 270 bytes, the same block size as
        /// basic_phdb and ext2_phdb.
        /// </summary>
        public unsafe struct ext1_phdb
        {
            public arrh_ecg_group ecg;
            public ecg_12_group ecg12;
            public fixed Byte reserved[192];
        }

        /// <summary>
        /// Twenty-four bytes on the wire. Byte_to_EXT2 reads reserved and the four nmt_resv fields
        /// through twoByte_to_Int16 like the other values.
        /// </summary>
        public struct nmt2_group
        {
            public group_hdr hdr;
            public Int16 reserved;
            public Int16 nmt_t1;
            public Int16 nmt_t2;
            public Int16 nmt_t3;
            public Int16 nmt_t4;
            public Int16 nmt_resv1;
            public Int16 nmt_resv2;
            public Int16 nmt_resv3;
            public Int16 nmt_resv4;
        }

        /// <summary>
        /// Sixteen bytes on the wire: eight consecutive 2-byte values. eeg_group repeats this block
        /// four times.
        /// </summary>
        public struct eeg_channel
        {
            public Int16 ampl;
            public Int16 sef;
            public Int16 mf;
            public Int16 delta_proc;
            public Int16 theta_proc;
            public Int16 alpha_proc;
            public Int16 beta_proc;
            public Int16 bsr;
        }

        /// <summary>
        /// Seventy-two bytes on the wire: the header, femg, and then four eeg_channel blocks
        /// starting at subrecord offsets 36, 52, 68 and 84.
        /// </summary>
        public struct eeg_group
        {
            public group_hdr hdr;
            public Int16 femg;
            public eeg_channel eeg1;
            public eeg_channel eeg2;
            public eeg_channel eeg3;
            public eeg_channel eeg4;
        }

        public struct eeg_bis_group
        {
            public group_hdr hdr;
            public Int16 bis;
            public Int16 sqi_val;
            public Int16 emg_val;
            public Int16 sr_val;
            public Int16 reseved;
        }

        public unsafe struct entropy_group
        {
            public group_hdr hdr;
            public Int16 eeg_ent;
            public Int16 emg_ent;
            public Int16 bsr_ent;
            public fixed Int16 reserved[8];
        }

        /// <summary>
        /// Thirty-one bytes on the wire. The nine single-byte fields leave reserved starting at an
        /// odd offset (217), which the byte-wise parser handles with no alignment concerns.
        /// </summary>
        public unsafe struct eeg2_group
        {
            public group_hdr hdr;
            public Byte common_reference;
            public Byte montage_label_ch_1_m;
            public Byte montage_label_ch_1_p;
            public Byte montage_label_ch_2_m;
            public Byte montage_label_ch_2_p;
            public Byte montage_label_ch_3_m;
            public Byte montage_label_ch_3_p;
            public Byte montage_label_ch_4_m;
            public Byte montage_label_ch_4_p;
            public fixed Int16 reserved[8];
        }

        /// <summary>
        /// Packed sizes are 24 + 72 + 16 + 28 + 58 + 31 + 41 = 270 bytes, matching basic_phdb. As a
        /// result, the marker and trailer fields after it sit at the same subrecord offsets in both
        /// parsers.
        /// </summary>
        public unsafe struct ext2_phdb
        {
            public nmt2_group nmt2;
            public eeg_group eeg;
            public eeg_bis_group eeg_bis;
            public entropy_group ent;
            /// <summary>
            /// Byte_to_EXT2 copies these 58 bytes raw from subrecord offsets 144–201 without
            /// interpreting them.
            /// </summary>
            public fixed Byte reserved1[58];
            public eeg2_group eeg2;
            public fixed Byte reserved[41];
        }

        public struct gasex_group
        {
            public group_hdr hdr;
            public Int16 vo2;
            public Int16 vco2;
            public Int16 ee;
            public Int16 rg;
        }

        /// <summary>
        /// Packed size is 46 bytes: header, thirteen 2-byte values and seven reserved 2-byte
        /// entries.
        /// </summary>
        public unsafe struct flow_vol_group2
        {
            public group_hdr hdr;
            public Int16 ipeep;
            public Int16 pmean;
            public Int16 raw;
            public Int16 mv_insp;
            public Int16 epeep;
            public Int16 mv_spont;
            public Int16 ie_ratio;
            public Int16 insp_time;
            public Int16 exp_time;
            public Int16 static_compliance;
            public Int16 static_pplat;
            public Int16 static_peepe;
            public Int16 static_peepi;
            public fixed Int16 reserved[7];
        }

        public struct bal_gas_group
        {
            public group_hdr hdr;
            public Int16 et;
            public Int16 fi;
        }

        public struct tono_group
        {
            public group_hdr hdr;
            public Int16 prco2;
            public Int16 pr_et;
            public Int16 pr_pa;
            public Int16 pa_delay;
            public Int16 phi;
            public Int16 phi_delay;
            public Int16 amb_press;
            public Int16 cpma;
        }

        public unsafe struct aa2_group
        {
            public group_hdr hdr;
            public Int16 mac_age_sum;
            public fixed Byte reserved[16];
        }

        /// <summary>
        /// Packed field sizes (14 + 46 + 10 + 22 + 24 + 154) add up to 270 bytes, the same block
        /// size as the other three.
        /// </summary>
        public unsafe struct ext3_phdb
        {
            public gasex_group gasex;
            public flow_vol_group2 flow_vol2;
            public bal_gas_group bal;
            public tono_group tono;
            public aa2_group aa2;
            public fixed Byte reserved[154];
        }

        /// <summary>
        /// The full 278-byte subrecord: a 4-byte time, the 270-byte block, two single bytes and a
        /// 2-byte cl_drilvl_subt at offsets 276–277.
        /// </summary>
        public struct dri_phdb_basic
        {
            public UInt32 time;
            public basic_phdb basic;
            public Byte marker;
            public Byte reserved;
            public UInt16 cl_drilvl_subt;
        }

        public struct dri_phdb_ext1
        {
            public UInt32 time;
            public ext1_phdb ext1;
            public Byte marker;
            public Byte reserved;
            public UInt16 cl_drilvl_subt;
        }

        public struct dri_phdb_ext2
        {
            public UInt32 time;
            public ext2_phdb ext2;
            public Byte marker;
            public Byte reserved;
            public UInt16 cl_drilvl_subt;
        }

        public struct dri_phdb_ext3
        {
            public UInt32 time;
            public ext3_phdb ext3;
            public Byte marker;
            public Byte reserved;
            public UInt16 cl_drilvl_subt;
        }

        /// <summary>
        /// Serialized by Subrecord_to_Byte into 9 bytes. tx_val is not read there; bytes 1–2 are
        /// hard-coded. Only the low four bytes of the 8-byte phdb_class_bf are written.
        /// </summary>
        public struct dri_phdb_req
        {
            public Byte phdb_rcrd_type;
            public Int16 tx_val;
            public long phdb_class_bf;
            public Int16 reserved;
        }

        /// <summary>
        /// Frames produced by CheckSum_7E_Cod start and end with this byte, and every occurrence
        /// inside the frame is escaped. The escape code emits 94 for it as a literal, which pairs
        /// with the value 0x7E.
        /// </summary>
        public Byte Start_End_Flg = 0x7E;
        public Byte DRI_PH_DISPL = 1 ;                /* Patient Data Record Type */

        public Byte DRI_PH_10S_TREND = 2 ;             /* Patient Data Record Type 10s trend*/
        public Byte DRI_PH_60S_TREND = 3;              /* Patient Data Record Type 60s trend */

        /// <summary>
        /// Zero, so OR-ing it into a class bitfield leaves the bitfield unchanged. The other masks
        /// are the single bits 1, 2, 4 and 8 and can be combined with OR.
        /// </summary>
        public UInt32 DRI_PHDBCL_REQ_BASIC_MASK = 0x00000000;  


        public UInt32 DRI_PHDBCL_DENY_BASIC_MASK = 0x00000001;  
        public UInt32 DRI_PHDBCL_REQ_EXT1_MASK = 0x00000002; 
        public UInt32 DRI_PHDBCL_REQ_EXT2_MASK = 0x00000004;  
        public UInt32 DRI_PHDBCL_REQ_EXT3_MASK = 0x00000008; 

        /**Necesary declarations to make a proper Datex handshaking **/


        public unsafe datex_hdr Curr_D_Header()
        {


            // Every header field is zero except sr_type[1], which is 0xFF. r_len can stay 0
            // because CheckSum_7E_Cod replaces the first two serialized bytes with the actual
            // length.
            datex_hdr datex_struct = new datex_hdr();
           
            datex_struct.r_len = 0; 
            datex_struct.r_nbr =0;
            datex_struct.dri_level = 0;
            datex_struct.plug_id = 0;
            datex_struct.r_time = 0;
            datex_struct.reserved_1 = 0;
            datex_struct.reserved_2 = 0;
            datex_struct.reserved_3 = 0;       
            datex_struct.r_maintype = 0;
            datex_struct.sr_offset[0] = 0;                                   //hasta ese momento no hay necesidad de actualizar pedimentos
            datex_struct.sr_type[0] = 00; 
            datex_struct.sr_offset[1] = 0;
            datex_struct.sr_type[1] = 0xFF; 
            datex_struct.sr_offset[2] = 0;                                   //hasta ese momento no hay necesidad de actualizar pedimentos 
            datex_struct.sr_type[2] = 00; 
            datex_struct.sr_offset[3] = 0;
            datex_struct.sr_type[3] = 00; 
            datex_struct.sr_offset[4]= 0;                                   //hasta ese momento no hay necesidad de actualizar pedimentos  
            datex_struct.sr_type[4] = 00; 
            datex_struct.sr_offset[5] = 0;
            datex_struct.sr_type[5] = 00; 
            datex_struct.sr_offset[6] = 0;                                   //hasta ese momento no hay necesidad de actualizar pedimentos  
            datex_struct.sr_type[6] = 00; 
            datex_struct.sr_offset[7] = 0;
            datex_struct.sr_type[7] = 00; 

            return (datex_struct);

        }//TERMINA

        /// <summary>
        /// Produces the request value that Subrecord_to_Byte serializes. The result depends on the
        /// DRI_PH_DISPL and mask fields of this instance, so changing those fields changes the
        /// request.
        /// </summary>
        public dri_phdb_req Curr_D_Subrecord()
        {


            // Requests display-type records (DRI_PH_DISPL, 0x01) with the class
            // bitfield built from the masks above.
            dri_phdb_req dri_phdb_req_struct;


            dri_phdb_req_struct.phdb_rcrd_type = DRI_PH_DISPL;
            // Subrecord_to_Byte writes 0xFF, 0xFF in this position without reading tx_val. Those
            // bytes match -1 in 16-bit two's complement, so the two agree only while this stays
            // -1.
            dri_phdb_req_struct.tx_val = -1;
            dri_phdb_req_struct.phdb_class_bf = 0x00000000;
            // REQ_BASIC_MASK is 0, so this OR leaves the bitfield at 0. The next line sets the bit
            // with value 4, giving phdb_class_bf = 4, which Subrecord_to_Byte writes as 4, 0, 0,
            // 0.
            dri_phdb_req_struct.phdb_class_bf =  dri_phdb_req_struct.phdb_class_bf | DRI_PHDBCL_REQ_BASIC_MASK;
            dri_phdb_req_struct.phdb_class_bf =  dri_phdb_req_struct.phdb_class_bf | DRI_PHDBCL_REQ_EXT2_MASK; 
            dri_phdb_req_struct.reserved = 0;


            return(dri_phdb_req_struct);
           
        }


        /// <summary>
        /// Serializes the header to 40 packed little-endian bytes: 16 bytes of fixed fields, then
        /// eight 3-byte sr slots. Each multi-byte value is split into base-256 digits by DivRem and
        /// division. Each digit is passed through ToString into Convert.ToByte, which throws
        /// OverflowException for a digit outside 0–255, such as the negative remainder that a
        /// negative r_len or r_maintype produces.
        /// </summary>
        public unsafe Byte[] Header_to_Byte(datex_hdr Header)
        {
 
            // 40 = 16 fixed-field bytes + 8 slots × 3 bytes; the slot loop fills the array exactly
            // to index 39.
            Byte[] FinalVar = new Byte[40];
            long digitoExp;
            long digitoExp2;
            long digitoExp3;
            long ddl;
                                      


                                      // Low byte is r_len mod 256 and high byte is r_len / 256.
                                      // For example, r_len 300 gives 44 then 1.
                                      System.Math.DivRem(Header.r_len, 256, out ddl);
                                      FinalVar[0] = System.Convert.ToByte(ddl.ToString(), 10);
                                      ddl = Header.r_len / 256;
                                      FinalVar[1] = System.Convert.ToByte(ddl.ToString(), 10);

                                      // Single-byte fields are copied straight into their
                                      // positions without splitting.
                                      FinalVar[2] = System.Convert.ToByte(Header.r_nbr);
                                      FinalVar[3] = System.Convert.ToByte(Header.dri_level);

                                      // Same low-then-high split as r_len, at bytes 4–5.
                                      System.Math.DivRem(Header.plug_id, 256, out ddl);
                                      FinalVar[4] = System.Convert.ToByte(ddl.ToString(), 10);
                                      ddl = Header.plug_id / 256;
                                      FinalVar[5] = System.Convert.ToByte(ddl.ToString(), 10);
                                 

                                      // digitoExp takes the top byte, and the DivRem chain below
                                      // peels off the lower three. For r_time 16909060
                                      // (0x01020304): digitoExp = 1, digitoExp2 = 131844,
                                      // digitoExp3 = 772, so bytes 6–9 become 4, 3, 2, 1.
                                      digitoExp = Header.r_time / 16777216;
                                      /// Con esto queda el dato liberadoaras
                                      System.Math.DivRem(Header.r_time, 16777216, out digitoExp2);
                                      System.Math.DivRem(digitoExp2, 65536, out digitoExp3);
                                      System.Math.DivRem(digitoExp3, 256, out ddl);
                                      FinalVar[6] = System.Convert.ToByte(ddl.ToString(), 10);
                                      ddl = digitoExp3 / 256;
                                      FinalVar[7] = System.Convert.ToByte(ddl.ToString(), 10);
                                      ddl = digitoExp2 / 65536;
                                      FinalVar[8] = System.Convert.ToByte(ddl.ToString(), 10);
                                      FinalVar[9] = System.Convert.ToByte(digitoExp.ToString(), 10);

                                      // Reserved fields are serialized like the others, so
                                      // whatever values the header carries are sent unchanged.
                                      FinalVar[10] = System.Convert.ToByte(Header.reserved_1);
                                      FinalVar[11] = System.Convert.ToByte(Header.reserved_2);
                                      System.Math.DivRem(Header.reserved_3, 256, out ddl);
                                      FinalVar[12] = System.Convert.ToByte(ddl.ToString(), 10);
                                      ddl = Header.reserved_3 / 256;
                                      FinalVar[13] = System.Convert.ToByte(ddl.ToString(), 10);

                                      // r_maintype is signed, so only non-negative values pass the
                                      // Convert.ToByte step.
                                      System.Math.DivRem(Header.r_maintype, 256, out ddl);
                                      FinalVar[14] = System.Convert.ToByte(ddl.ToString(), 10);
                                      ddl = Header.r_maintype / 256;
                                      FinalVar[15] = System.Convert.ToByte(ddl.ToString(), 10);






                                      // Slot d uses bytes 16+3d (offset low), 17+3d (offset high)
                                      // and 18+3d (type). For d = 7 these are 37, 38 and 39.
                                      for (int d = 0; d <= 7; d++)
                                      {

                                          System.Math.DivRem(Header.sr_offset[d], 256, out ddl);
                                          FinalVar[16 + d * 3] = System.Convert.ToByte(ddl.ToString(), 10);
                                          ddl = Header.sr_offset[d] / 256;
                                          FinalVar[17 + d * 3] = System.Convert.ToByte(ddl.ToString(), 10);
                                          // sr_type is already a byte and needs no splitting.
                                          FinalVar[18 + d * 3] = Header.sr_type[d];
                                         

                                      }

                                       return (FinalVar);
                                          
                                   

        }//TERMINA 

        /// <summary>
        /// Produces the 9-byte request body: record type at 0, two 0xFF bytes at 1–2, the class
        /// bitfield little-endian at 3–6, and reserved at 7–8. The bitfield must lie in 0 to
        /// 2^32−1: a larger value gives a top digit above 255, and a negative one gives negative
        /// remainders. Either case makes Convert.ToByte throw.
        /// </summary>
        public Byte[] Subrecord_to_Byte(dri_phdb_req Request)
        {
            Byte[] FinalVar = new Byte[9];
            long digitoExp;
            long digitoExp2;
            long digitoExp3;
            long ddl;
  



                         FinalVar[0] = Request.phdb_rcrd_type;
                         // Hard-coded, independent of Request.tx_val.
                         FinalVar[1] = 0xFF;
                         FinalVar[2] = 0xFF;

                         // Same four-byte split as r_time in Header_to_Byte. For the value 4 built
                         // by Curr_D_Subrecord, digitoExp = 0, digitoExp2 = digitoExp3 = 4, so
                         // bytes 3–6 become 4, 0, 0, 0.
                         digitoExp = Request.phdb_class_bf / 16777216;
                         /// Con esto queda el dato liberadoaras
                         System.Math.DivRem(Request.phdb_class_bf, 16777216, out digitoExp2);
                         System.Math.DivRem(digitoExp2, 65536, out digitoExp3);
                         System.Math.DivRem(digitoExp3, 256 , out ddl);
                         FinalVar[3] = System.Convert.ToByte(ddl.ToString(), 10);
                         ddl = digitoExp3/256 ;
                         FinalVar[4] = System.Convert.ToByte(ddl.ToString(), 10);
                         ddl = digitoExp2 / 65536;
                         FinalVar[5] = System.Convert.ToByte(ddl.ToString(), 10);
                         FinalVar[6] = System.Convert.ToByte(digitoExp.ToString(), 10); 

                         // reserved is signed, so a negative value would make the next conversion
                         // throw. The value 0 from Curr_D_Subrecord gives 0, 0.
                         System.Math.DivRem(Request.reserved, 256, out ddl);
                         FinalVar[7] = System.Convert.ToByte(ddl.ToString(), 10);
                         ddl = Request.reserved / 256;
                         FinalVar[8] = System.Convert.ToByte(ddl.ToString(), 10);





                         return (FinalVar);
           




        }//TERMINA 
        
        /// <summary>
        /// Builds a complete frame from a header array and a body array. It concatenates them,
        /// writes their combined length into the first two bytes, appends a one-byte checksum, and
        /// escapes every 0x7E and 0x7D. It then adds a 0x7E flag at each end. The checksum is
        /// computed before escaping, so it covers the raw bytes, and the checksum byte is escaped
        /// along with the rest.
        /// </summary>
        public Byte[] CheckSum_7E_Cod(Byte[] TRAMA_01, Byte[] TRAMA_02)
        {

            // One extra slot at the end for the checksum byte. Null arrays make this line throw.
            Byte[] FinalCod = new Byte[TRAMA_01.Length + TRAMA_02.Length + 1]; //1 para el byte de Checksum

            #region Checksum
            long ddl;
            int sum = 0;
            // The first loop copies TRAMA_01 to the front. The loop after it places TRAMA_02
            // immediately behind, shifting its index by TRAMA_01.Length.
            for (int t = 0; t <= TRAMA_01.Length - 1; t++)
            {
                FinalCod[t] = TRAMA_01[t];     //Junta las dos tramas para poder usar el checksum
            }

            for (int t = TRAMA_01.Length; t <= TRAMA_01.Length + TRAMA_02.Length - 1; t++)
            {
                FinalCod[t] = TRAMA_02[t-TRAMA_01.Length];
            }


            // tam counts only the two input arrays, not the checksum byte or flags. For the
            // 40-byte header plus the 9-byte body, tam = 49, so bytes 0 and 1 become 49 and 0.
            // These overwrite the r_len bytes of Header_to_Byte's output, so the combined input
            // needs at least two bytes. A tam over 65535 makes the high digit exceed 255, and
            // ToByte throws.
            int tam = TRAMA_01.Length + TRAMA_02.Length;
            System.Math.DivRem(tam, 256, out ddl);
            FinalCod[0] = System.Convert.ToByte(ddl.ToString(), 10);
            ddl = tam / 256;
            FinalCod[1] = System.Convert.ToByte(ddl.ToString(), 10);

            

                                                        //Checksum
            for (int t = 0; t <= FinalCod.Length - 2; t++)
            {
                // Sums every byte except the last (checksum) slot. Because this runs after the
                // length patch, the checksum covers the patched length.
                sum = sum + FinalCod[t];
            }
                                                                  
            // The checksum is the sum mod 256. For example, a byte sum of 1000 gives 232.
            System.Math.DivRem(sum, 256, out ddl);           
            FinalCod[FinalCod.Length - 1] = System.Convert.ToByte(ddl.ToString(), 10);

            #endregion

            #region Byte_Extension

            // This first pass only counts the bytes that need escaping, so Cod_Ext can be
            // allocated at its exact final size.
            int count = 0;

            for (int t = 0; t <= FinalCod.Length - 1; t++)
            {
                // 125 is 0x7D, the escape byte itself. It must also be escaped, or a receiver
                // could not tell a data 0x7D from the start of an escape pair.
                if (FinalCod[t] == Start_End_Flg | FinalCod[t] == 125)
                {
                    count++;
                }


            }


            // Each escaped byte becomes two, so the output grows by exactly count.
            Byte[] Cod_Ext = new Byte[FinalCod.Length + count];

            // a counts the escape bytes inserted so far. Output position t + a therefore shifts
            // every later byte right by one for each earlier escape.
            int a = 0;

            for (int t = 0; t <= FinalCod.Length - 1; t++)
            {

                if (FinalCod[t] == Start_End_Flg | FinalCod[t] == 125)
                {
                    // Writes 0x7D, then advances a so that the replacement byte lands in the next
                    // slot.
                    Cod_Ext[t + a] = 125;
                    a++;

                    // The replacement is the original byte XOR 0x20: 126 becomes 94 (0x5E) and 125
                    // becomes 93 (0x5D). For example, a checksum byte of 0x7E ends up as 0x7D
                    // 0x5E.
                    if (FinalCod[t] == Start_End_Flg)
                    { Cod_Ext[t + a] = 94; }
                    else
                    { Cod_Ext[t + a] = 93; }

                }
                else
                {
                    Cod_Ext[t + a] = FinalCod[t];

                }

            }

            #endregion

            #region Final_Frame

            // Two extra slots for the opening and closing flags. Since all inner 0x7E bytes were
            // escaped, these two are the only 0x7E bytes in the frame.
            Byte[] Final = new Byte[Cod_Ext.Length + 2];

            Final[0] = Start_End_Flg;

            for (int t = 1; t <= Cod_Ext.Length; t++)
            {
                Final[t] = Cod_Ext[t - 1];
            }

            Final[Final.Length-1] = Start_End_Flg;
            #endregion  
          
            return (Final);

        }//TERMINA 

        /// <summary>
        /// Reinterprets a 16-bit unsigned value as two's-complement signed. Values up to 32767 pass
        /// through unchanged. Larger values are negated through (v XOR 65535) + 1, which gives the
        /// magnitude. For example, 65535 gives 1 and so -1, and 65534 gives -2.
        /// </summary>
        public Int16 twoByte_to_Int16(UInt16 VAR_01)
        {
            Int16 Signed_Var = 0;
            if (VAR_01 > 32767)
            {
                // For v = 32768 the magnitude is 32768, which still fits in UInt16. The product on
                // the next line is then -32768, the Int16 minimum, so ToInt16 does not overflow.
                VAR_01 = System.Convert.ToUInt16((VAR_01 ^ 65535) + 1);
                Signed_Var = System.Convert.ToInt16(VAR_01 * (-1));
            }
            else { Signed_Var = System.Convert.ToInt16(VAR_01); }


            return (Signed_Var);
            }//TERMINA 
        /// <summary>
        /// Parses a dri_phdb_basic from a subrecord whose first byte is the time field, reading
        /// fixed offsets 0 to 277. An array shorter than 278 bytes throws IndexOutOfRangeException,
        /// and bytes past 277 are ignored. Multi-byte values are little-endian. Status and label
        /// stay unsigned, while measurement values pass through twoByte_to_Int16.
        /// </summary>
        public unsafe dri_phdb_basic Byte_to_BASIC(Byte[] Subrecord)
        {
            dri_phdb_basic Var = new dri_phdb_basic();
            UInt16 VAR_01;

            // The L suffix on the last multiplier makes the sum a long. Otherwise a top byte of
            // 128 or more would overflow int arithmetic to a negative number, and ToUInt32 would
            // throw. For example, bytes 1, 0, 0, 128 give 2147483649.
            Var.time = System.Convert.ToUInt32(Subrecord[0] + Subrecord[1] * 256 + Subrecord[2] * 65536 + Subrecord[3] * 16777216L);                 
            // Each group starts with a 6-byte header: status at offsets 4–7 and label at 8–9 here.
            // The group's values follow at 10–19.
            Var.basic.ecg.hdr.status = System.Convert.ToUInt32(Subrecord[4] + Subrecord[5] * 256 + Subrecord[6] * 65536 + Subrecord[7] * 16777216L);  
            // label is kept unsigned, so it skips twoByte_to_Int16.
            Var.basic.ecg.hdr.label = System.Convert.ToUInt16(Subrecord[8] + Subrecord[9] * 256);

            // Measurement values are assembled as unsigned, then sign-restored. For example, bytes
            // 0xFE, 0xFF give 65534 and then -2.
            VAR_01 = System.Convert.ToUInt16(Subrecord[10] + Subrecord[11] * 256);
            Var.basic.ecg.hr = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[12] + Subrecord[13] * 256);
            Var.basic.ecg.st1 = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[14] + Subrecord[15] * 256);
            Var.basic.ecg.st2 = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[16] + Subrecord[17] * 256);
            Var.basic.ecg.st3 = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[18] + Subrecord[19] * 256);
            Var.basic.ecg.imp_rr = twoByte_to_Int16(VAR_01);


            // The four p1234 groups are 14 bytes each, starting at offsets 20, 34, 48 and 62. Each
            // has sys, dia, mean and hr at header + 6, 8, 10 and 12.
            Var.basic.p1234_1.hdr.status = System.Convert.ToUInt32(Subrecord[20] + Subrecord[21] * 256 + Subrecord[22] * 65536 + Subrecord[23] * 16777216L);
            Var.basic.p1234_1.hdr.label = System.Convert.ToUInt16(Subrecord[24] + Subrecord[25] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[26] + Subrecord[27] * 256);
            Var.basic.p1234_1.sys = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[28] + Subrecord[29] * 256);
            Var.basic.p1234_1.dia = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[30] + Subrecord[31] * 256);
            Var.basic.p1234_1.mean = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[32] + Subrecord[33] * 256);
            Var.basic.p1234_1.hr = twoByte_to_Int16(VAR_01);

            Var.basic.p1234_2.hdr.status = System.Convert.ToUInt32(Subrecord[34] + Subrecord[35] * 256 + Subrecord[36] * 65536 + Subrecord[37] * 16777216L);
            Var.basic.p1234_2.hdr.label = System.Convert.ToUInt16(Subrecord[38] + Subrecord[39] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[40] + Subrecord[41] * 256);
            Var.basic.p1234_2.sys = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[42] + Subrecord[43] * 256);
            Var.basic.p1234_2.dia = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[44] + Subrecord[45] * 256);
            Var.basic.p1234_2.mean = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[46] + Subrecord[47] * 256);
            Var.basic.p1234_2.hr = twoByte_to_Int16(VAR_01);


            Var.basic.p1234_3.hdr.status = System.Convert.ToUInt32(Subrecord[48] + Subrecord[49] * 256 + Subrecord[50] * 65536 + Subrecord[51] * 16777216L);
            Var.basic.p1234_3.hdr.label = System.Convert.ToUInt16(Subrecord[52] + Subrecord[53] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[54] + Subrecord[55] * 256);
            Var.basic.p1234_3.sys = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[56] + Subrecord[57] * 256);
            Var.basic.p1234_3.dia = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[58] + Subrecord[59] * 256);
            Var.basic.p1234_3.mean = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[60] + Subrecord[61] * 256);
            Var.basic.p1234_3.hr = twoByte_to_Int16(VAR_01);


            Var.basic.p1234_4.hdr.status = System.Convert.ToUInt32(Subrecord[62] + Subrecord[63] * 256 + Subrecord[64] * 65536 + Subrecord[65] * 16777216L);
            Var.basic.p1234_4.hdr.label = System.Convert.ToUInt16(Subrecord[66] + Subrecord[67] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[68] + Subrecord[69] * 256);
            Var.basic.p1234_4.sys = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[70] + Subrecord[71] * 256);
            Var.basic.p1234_4.dia = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[72] + Subrecord[73] * 256);
            Var.basic.p1234_4.mean = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[74] + Subrecord[75] * 256);
            Var.basic.p1234_4.hr = twoByte_to_Int16(VAR_01);




            // nibp has the same 14-byte shape as the p groups, at offsets 76–89.
            Var.basic.nibp.hdr.status = System.Convert.ToUInt32(Subrecord[76] + Subrecord[77] * 256 + Subrecord[78] * 65536 + Subrecord[79] * 16777216L);
            Var.basic.nibp.hdr.label = System.Convert.ToUInt16(Subrecord[80] + Subrecord[81] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[82] + Subrecord[83] * 256);
            Var.basic.nibp.sys = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[84] + Subrecord[85] * 256);
            Var.basic.nibp.dia = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[86] + Subrecord[87] * 256);
            Var.basic.nibp.mean = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[88] + Subrecord[89] * 256);
            Var.basic.nibp.hr = twoByte_to_Int16(VAR_01);




            // Each temperature group is 8 bytes: a header plus one value.
            Var.basic.t_1.hdr.status = System.Convert.ToUInt32(Subrecord[90] + Subrecord[91] * 256 + Subrecord[92] * 65536 + Subrecord[93] * 16777216L);
            Var.basic.t_1.hdr.label = System.Convert.ToUInt16(Subrecord[94] + Subrecord[95] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[96] + Subrecord[97] * 256);
            Var.basic.t_1.temp = twoByte_to_Int16(VAR_01);

            Var.basic.t_2.hdr.status = System.Convert.ToUInt32(Subrecord[98] + Subrecord[99] * 256 + Subrecord[100] * 65536 + Subrecord[101] * 16777216L);
            Var.basic.t_2.hdr.label = System.Convert.ToUInt16(Subrecord[102] + Subrecord[103] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[104] + Subrecord[105] * 256);
            Var.basic.t_2.temp = twoByte_to_Int16(VAR_01);

            Var.basic.t_3.hdr.status = System.Convert.ToUInt32(Subrecord[106] + Subrecord[107] * 256 + Subrecord[108] * 65536 + Subrecord[109] * 16777216L);
            Var.basic.t_3.hdr.label = System.Convert.ToUInt16(Subrecord[110] + Subrecord[111] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[112] + Subrecord[113] * 256);
            Var.basic.t_3.temp = twoByte_to_Int16(VAR_01);

            Var.basic.t_4.hdr.status = System.Convert.ToUInt32(Subrecord[114] + Subrecord[115] * 256 + Subrecord[116] * 65536 + Subrecord[117] * 16777216L);
            Var.basic.t_4.hdr.label = System.Convert.ToUInt16(Subrecord[118] + Subrecord[119] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[120] + Subrecord[121] * 256);
            Var.basic.t_4.temp = twoByte_to_Int16(VAR_01);



            // SpO2 group at offsets 122–135, with four values after its header.
            Var.basic.SpO2.hdr.status = System.Convert.ToUInt32(Subrecord[122] + Subrecord[123] * 256 + Subrecord[124] * 65536 + Subrecord[125] * 16777216L);
            Var.basic.SpO2.hdr.label = System.Convert.ToUInt16(Subrecord[126] + Subrecord[127] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[128] + Subrecord[129] * 256);
            Var.basic.SpO2.SpO2 = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[130] + Subrecord[131] * 256);
            Var.basic.SpO2.pr = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[132] + Subrecord[133] * 256);
            Var.basic.SpO2.ir_amp = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[134] + Subrecord[135] * 256);
            Var.basic.SpO2.SvO2 = twoByte_to_Int16(VAR_01);



            // CO2 group at offsets 136–149, also with four values after the header.
            Var.basic.CO2.hdr.status = System.Convert.ToUInt32(Subrecord[136] + Subrecord[137] * 256 + Subrecord[138] * 65536 + Subrecord[139] * 16777216L);
            Var.basic.CO2.hdr.label = System.Convert.ToUInt16(Subrecord[140] + Subrecord[141] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[142] + Subrecord[143] * 256);
            Var.basic.CO2.et = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[144] + Subrecord[145] * 256);
            Var.basic.CO2.fi = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[146] + Subrecord[147] * 256);
            Var.basic.CO2.rr = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[148] + Subrecord[149] * 256);
            Var.basic.CO2.amb_press = twoByte_to_Int16(VAR_01);


            // O2 and N2O are 10-byte groups at 150–159 and 160–169.
            Var.basic.O2.hdr.status = System.Convert.ToUInt32(Subrecord[150] + Subrecord[151] * 256 + Subrecord[152] * 65536 + Subrecord[153] * 16777216L);
            Var.basic.O2.hdr.label = System.Convert.ToUInt16(Subrecord[154] + Subrecord[155] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[156] + Subrecord[157] * 256);
            Var.basic.O2.et = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[158] + Subrecord[159] * 256);
            Var.basic.O2.fi = twoByte_to_Int16(VAR_01);



            Var.basic.N2O.hdr.status = System.Convert.ToUInt32(Subrecord[160] + Subrecord[161] * 256 + Subrecord[162] * 65536 + Subrecord[163] * 16777216L);
            Var.basic.N2O.hdr.label = System.Convert.ToUInt16(Subrecord[164] + Subrecord[165] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[166] + Subrecord[167] * 256);
            Var.basic.N2O.et = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[168] + Subrecord[169] * 256);
            Var.basic.N2O.fi = twoByte_to_Int16(VAR_01);



            // aa group at offsets 170–181: header plus et, fi and mac_sum.
            Var.basic.aa.hdr.status = System.Convert.ToUInt32(Subrecord[170] + Subrecord[171] * 256 + Subrecord[172] * 65536 + Subrecord[173] * 16777216L);
            Var.basic.aa.hdr.label = System.Convert.ToUInt16(Subrecord[174] + Subrecord[175] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[176] + Subrecord[177] * 256);
            Var.basic.aa.et = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[178] + Subrecord[179] * 256);
            Var.basic.aa.fi = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[180] + Subrecord[181] * 256);
            Var.basic.aa.mac_sum = twoByte_to_Int16(VAR_01);


            // flow_vol at offsets 182–203: header plus eight values in declaration order.
            Var.basic.flow_vol.hdr.status = System.Convert.ToUInt32(Subrecord[182] + Subrecord[183] * 256 + Subrecord[184] * 65536 + Subrecord[185] * 16777216L);
            Var.basic.flow_vol.hdr.label = System.Convert.ToUInt16(Subrecord[186] + Subrecord[187] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[188] + Subrecord[189] * 256);
            Var.basic.flow_vol.rr = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[190] + Subrecord[191] * 256);
            Var.basic.flow_vol.ppeack = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[192] + Subrecord[193] * 256);
            Var.basic.flow_vol.peep = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[194] + Subrecord[195] * 256);
            Var.basic.flow_vol.pplat = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[196] + Subrecord[197] * 256);
            Var.basic.flow_vol.tv_insp = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[198] + Subrecord[199] * 256);
            Var.basic.flow_vol.tv_exp = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[200] + Subrecord[201] * 256);
            Var.basic.flow_vol.compliance = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[202] + Subrecord[203] * 256);
            Var.basic.flow_vol.mv_exp = twoByte_to_Int16(VAR_01);



            // co_wedge at offsets 204–217.
            Var.basic.co_wedge.hdr.status = System.Convert.ToUInt32(Subrecord[204] + Subrecord[205] * 256 + Subrecord[206] * 65536 + Subrecord[207] * 16777216L);
            Var.basic.co_wedge.hdr.label = System.Convert.ToUInt16(Subrecord[208] + Subrecord[209] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[210] + Subrecord[211] * 256);
            Var.basic.co_wedge.co = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[212] + Subrecord[213] * 256);
            Var.basic.co_wedge.blood_temp = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[214] + Subrecord[215] * 256);
            Var.basic.co_wedge.rhef = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[216] + Subrecord[217] * 256);
            Var.basic.co_wedge.pcwd = twoByte_to_Int16(VAR_01);



            // nmt at offsets 218–229: header plus three values.
            Var.basic.nmt.hdr.status = System.Convert.ToUInt32(Subrecord[218] + Subrecord[219] * 256 + Subrecord[220] * 65536 + Subrecord[221] * 16777216L);
            Var.basic.nmt.hdr.label = System.Convert.ToUInt16(Subrecord[222] + Subrecord[223] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[224] + Subrecord[225] * 256);
            Var.basic.nmt.t1 = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[226] + Subrecord[227] * 256);
            Var.basic.nmt.tratio = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[228] + Subrecord[229] * 256);
            Var.basic.nmt.ptc = twoByte_to_Int16(VAR_01);


            // ecg_extra has no header, so its three values start immediately after nmt, at offset
            // 230.
            VAR_01 = System.Convert.ToUInt16(Subrecord[230] + Subrecord[231] * 256);
            Var.basic.ecg_extra.hr_ecg = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[232] + Subrecord[233] * 256);
            Var.basic.ecg_extra.hr_max = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[234] + Subrecord[235] * 256);
            Var.basic.ecg_extra.hr_min = twoByte_to_Int16(VAR_01);



            // svO2 at offsets 236–243: header plus one value.
            Var.basic.svO2.hdr.status = System.Convert.ToUInt32(Subrecord[236] + Subrecord[237] * 256 + Subrecord[238] * 65536 + Subrecord[239] * 16777216L);
            Var.basic.svO2.hdr.label = System.Convert.ToUInt16(Subrecord[240] + Subrecord[241] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[242] + Subrecord[243] * 256);
            Var.basic.svO2.svO2 = twoByte_to_Int16(VAR_01);



            // p56_1 and p56_2 reuse the 14-byte p-group shape at offsets 244 and 258.
            Var.basic.p56_1.hdr.status = System.Convert.ToUInt32(Subrecord[244] + Subrecord[245] * 256 + Subrecord[246] * 65536 + Subrecord[247] * 16777216L);
            Var.basic.p56_1.hdr.label = System.Convert.ToUInt16(Subrecord[248] + Subrecord[249] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[250] + Subrecord[251] * 256);
            Var.basic.p56_1.sys = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[252] + Subrecord[253] * 256);
            Var.basic.p56_1.dia = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[254] + Subrecord[255] * 256);
            Var.basic.p56_1.mean = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[256] + Subrecord[257] * 256);
            Var.basic.p56_1.hr = twoByte_to_Int16(VAR_01);



            Var.basic.p56_2.hdr.status = System.Convert.ToUInt32(Subrecord[258] + Subrecord[259] * 256 + Subrecord[260] * 65536 + Subrecord[261] * 16777216L);
            Var.basic.p56_2.hdr.label = System.Convert.ToUInt16(Subrecord[262] + Subrecord[263] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[264] + Subrecord[265] * 256);
            Var.basic.p56_2.sys = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[266] + Subrecord[267] * 256);
            Var.basic.p56_2.dia = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[268] + Subrecord[269] * 256);
            Var.basic.p56_2.mean = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[270] + Subrecord[271] * 256);
            Var.basic.p56_2.hr = twoByte_to_Int16(VAR_01);



            // The two reserved bytes end the 270-byte block at offset 273 and are copied without
            // interpretation.
            Var.basic.reserved[0] = Subrecord[272];
            Var.basic.reserved[1] = Subrecord[273];


            // The trailer sits at offsets 274–277, the same positions Byte_to_EXT2 uses, because
            // both blocks are 270 bytes.
            Var.marker = Subrecord[274];
            Var.reserved = Subrecord[275];
            Var.cl_drilvl_subt = System.Convert.ToUInt16(Subrecord[276] + Subrecord[277] * 256);


            return (Var);




        }//TERMINA 

        /// <summary>
        /// Parses a dri_phdb_ext2 from a 278-byte subrecord, using the same conventions and length
        /// requirement as Byte_to_BASIC. Reserved spans are handled by field type. 2-byte reserved
        /// entries go through twoByte_to_Int16, while the byte arrays reserved1 and reserved are
        /// copied raw.
        /// </summary>
        public unsafe dri_phdb_ext2 Byte_to_EXT2(Byte[] Subrecord)
        {
            dri_phdb_ext2 Var = new dri_phdb_ext2();
            UInt16 VAR_01;

            Var.time = System.Convert.ToUInt32(Subrecord[0] + Subrecord[1] * 256 + Subrecord[2] * 65536 + Subrecord[3] * 16777216L);
            // nmt2 occupies offsets 4–27: its header, then nine signed 2-byte values starting with
            // reserved.
            Var.ext2.nmt2.hdr.status = System.Convert.ToUInt32(Subrecord[4] + Subrecord[5] * 256 + Subrecord[6] * 65536 + Subrecord[7] * 16777216L);
            Var.ext2.nmt2.hdr.label = System.Convert.ToUInt16(Subrecord[8] + Subrecord[9] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[10] + Subrecord[11] * 256);
            Var.ext2.nmt2.reserved = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[12] + Subrecord[13] * 256);
            Var.ext2.nmt2.nmt_t1 = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[14] + Subrecord[15] * 256);
            Var.ext2.nmt2.nmt_t2 = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[16] + Subrecord[17] * 256);
            Var.ext2.nmt2.nmt_t3 = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[18] + Subrecord[19] * 256);
            Var.ext2.nmt2.nmt_t4 = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[20] + Subrecord[21] * 256);
            Var.ext2.nmt2.nmt_resv1 = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[22] + Subrecord[23] * 256);
            Var.ext2.nmt2.nmt_resv2 = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[24] + Subrecord[25] * 256);
            Var.ext2.nmt2.nmt_resv3 = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[26] + Subrecord[27] * 256);
            Var.ext2.nmt2.nmt_resv4 = twoByte_to_Int16(VAR_01);





            // The eeg header and femg occupy 28–35. The four channel blocks that follow are 16
            // bytes each.
            Var.ext2.eeg.hdr.status = System.Convert.ToUInt32(Subrecord[28] + Subrecord[29] * 256 + Subrecord[30] * 65536 + Subrecord[31] * 16777216L);
            Var.ext2.eeg.hdr.label = System.Convert.ToUInt16(Subrecord[32] + Subrecord[33] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[34] + Subrecord[35] * 256);
            Var.ext2.eeg.femg = twoByte_to_Int16(VAR_01);





            // Channel 1 occupies 36–51, with fields in eeg_channel declaration order from ampl to
            // bsr.
            VAR_01 = System.Convert.ToUInt16(Subrecord[36] + Subrecord[37] * 256);
            Var.ext2.eeg.eeg1.ampl = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[38] + Subrecord[39] * 256);
            Var.ext2.eeg.eeg1.sef = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[40] + Subrecord[41] * 256);
            Var.ext2.eeg.eeg1.mf = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[42] + Subrecord[43] * 256);
            Var.ext2.eeg.eeg1.delta_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[44] + Subrecord[45] * 256);
            Var.ext2.eeg.eeg1.theta_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[46] + Subrecord[47] * 256);
            Var.ext2.eeg.eeg1.alpha_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[48] + Subrecord[49] * 256);
            Var.ext2.eeg.eeg1.beta_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[50] + Subrecord[51] * 256);
            Var.ext2.eeg.eeg1.bsr = twoByte_to_Int16(VAR_01);



            // Channel 2 starts at 52, 16 bytes after channel 1.
            VAR_01 = System.Convert.ToUInt16(Subrecord[52] + Subrecord[53] * 256);
            Var.ext2.eeg.eeg2.ampl = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[54] + Subrecord[55] * 256);
            Var.ext2.eeg.eeg2.sef = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[56] + Subrecord[57] * 256);
            Var.ext2.eeg.eeg2.mf = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[58] + Subrecord[59] * 256);
            Var.ext2.eeg.eeg2.delta_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[60] + Subrecord[61] * 256);
            Var.ext2.eeg.eeg2.theta_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[62] + Subrecord[63] * 256);
            Var.ext2.eeg.eeg2.alpha_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[64] + Subrecord[65] * 256);
            Var.ext2.eeg.eeg2.beta_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[66] + Subrecord[67] * 256);
            Var.ext2.eeg.eeg2.bsr = twoByte_to_Int16(VAR_01);




            // Channel 3 starts at 68.
            VAR_01 = System.Convert.ToUInt16(Subrecord[68] + Subrecord[69] * 256);
            Var.ext2.eeg.eeg3.ampl = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[70] + Subrecord[71] * 256);
            Var.ext2.eeg.eeg3.sef = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[72] + Subrecord[73] * 256);
            Var.ext2.eeg.eeg3.mf = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[74] + Subrecord[75] * 256);
            Var.ext2.eeg.eeg3.delta_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[76] + Subrecord[77] * 256);
            Var.ext2.eeg.eeg3.theta_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[78] + Subrecord[79] * 256);
            Var.ext2.eeg.eeg3.alpha_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[80] + Subrecord[81] * 256);
            Var.ext2.eeg.eeg3.beta_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[82] + Subrecord[83] * 256);
            Var.ext2.eeg.eeg3.bsr = twoByte_to_Int16(VAR_01);



            // Channel 4 starts at 84 and ends at 99, closing the 72-byte eeg group.
            VAR_01 = System.Convert.ToUInt16(Subrecord[84] + Subrecord[85] * 256);
            Var.ext2.eeg.eeg4.ampl = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[86] + Subrecord[87] * 256);
            Var.ext2.eeg.eeg4.sef = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[88] + Subrecord[89] * 256);
            Var.ext2.eeg.eeg4.mf = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[90] + Subrecord[91] * 256);
            Var.ext2.eeg.eeg4.delta_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[92] + Subrecord[93] * 256);
            Var.ext2.eeg.eeg4.theta_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[94] + Subrecord[95] * 256);
            Var.ext2.eeg.eeg4.alpha_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[96] + Subrecord[97] * 256);
            Var.ext2.eeg.eeg4.beta_proc = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[98] + Subrecord[99] * 256);
            Var.ext2.eeg.eeg4.bsr = twoByte_to_Int16(VAR_01);





            // eeg_bis occupies offsets 100–115: header plus five signed values.
            Var.ext2.eeg_bis.hdr.status = System.Convert.ToUInt32(Subrecord[100] + Subrecord[101] * 256 + Subrecord[102] * 65536 + Subrecord[103] * 16777216L);
            Var.ext2.eeg_bis.hdr.label = System.Convert.ToUInt16(Subrecord[104] + Subrecord[105] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[106] + Subrecord[107] * 256);
            Var.ext2.eeg_bis.bis = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[108] + Subrecord[109] * 256);
            Var.ext2.eeg_bis.sqi_val = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[110] + Subrecord[111] * 256);
            Var.ext2.eeg_bis.emg_val = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[112] + Subrecord[113] * 256);
            Var.ext2.eeg_bis.sr_val = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[114] + Subrecord[115] * 256);
            Var.ext2.eeg_bis.reseved = twoByte_to_Int16(VAR_01);





            // The ent group occupies offsets 116–143: header, three values, then eight reserved
            // entries.
            Var.ext2.ent.hdr.status = System.Convert.ToUInt32(Subrecord[116] + Subrecord[117] * 256 + Subrecord[118] * 65536 + Subrecord[119] * 16777216L);
            Var.ext2.ent.hdr.label = System.Convert.ToUInt16(Subrecord[120] + Subrecord[121] * 256);

            VAR_01 = System.Convert.ToUInt16(Subrecord[122] + Subrecord[123] * 256);
            Var.ext2.ent.eeg_ent = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[124] + Subrecord[125] * 256);
            Var.ext2.ent.emg_ent = twoByte_to_Int16(VAR_01);

            VAR_01 = System.Convert.ToUInt16(Subrecord[126] + Subrecord[127] * 256);
            Var.ext2.ent.bsr_ent = twoByte_to_Int16(VAR_01);

            // Entry t is read from offsets 128 + 2t and 129 + 2t, so t = 7 ends at 143.
            for (int t = 0; t <= 7; t++)
            {
                VAR_01 = System.Convert.ToUInt16(Subrecord[128 + t * 2] + Subrecord[129 + t * 2] * 256);
                Var.ext2.ent.reserved[t] = twoByte_to_Int16(VAR_01);

            }




            // 58 raw bytes from offsets 144–201, filling reserved1 from index 0 to 57.
            for (int t = 0; t <= 57; t++)
            {

                Var.ext2.reserved1[t] = Subrecord[144 + t];

            }



            // eeg2 starts at 202, immediately after reserved1, with its header at 202–207.
            Var.ext2.eeg2.hdr.status = System.Convert.ToUInt32(Subrecord[202] + Subrecord[203] * 256 + Subrecord[204] * 65536 + Subrecord[205] * 16777216L);
            Var.ext2.eeg2.hdr.label = System.Convert.ToUInt16(Subrecord[206] + Subrecord[207] * 256);


            // These nine single-byte fields occupy offsets 208–216. Convert.ToByte of a Byte
            // simply copies it.
            Var.ext2.eeg2.common_reference = System.Convert.ToByte(Subrecord[208]);
            Var.ext2.eeg2.montage_label_ch_1_m = System.Convert.ToByte(Subrecord[209]);
            Var.ext2.eeg2.montage_label_ch_1_p = System.Convert.ToByte(Subrecord[210]);
            Var.ext2.eeg2.montage_label_ch_2_m = System.Convert.ToByte(Subrecord[211]);
            Var.ext2.eeg2.montage_label_ch_2_p = System.Convert.ToByte(Subrecord[212]);
            Var.ext2.eeg2.montage_label_ch_3_m = System.Convert.ToByte(Subrecord[213]);
            Var.ext2.eeg2.montage_label_ch_3_p = System.Convert.ToByte(Subrecord[214]);
            Var.ext2.eeg2.montage_label_ch_4_m = System.Convert.ToByte(Subrecord[215]);
            Var.ext2.eeg2.montage_label_ch_4_p = System.Convert.ToByte(Subrecord[216]);


            // Eight 2-byte entries at odd starting offsets 217, 219, and so on up to 231. The last
            // one ends at 232.
            for (int t = 0; t <= 7; t++)
            {
                VAR_01 = System.Convert.ToUInt16(Subrecord[217 + t * 2] + Subrecord[218 + t * 2] * 256);
                Var.ext2.eeg2.reserved[t] = twoByte_to_Int16(VAR_01);



            }





            // 41 raw bytes from offsets 233–273, completing the 270-byte block just before the
            // trailer.
            for (int t = 0; t <= 40; t++)
            {

                Var.ext2.reserved[t] = Subrecord[233 + t];

            }


            // Same trailer offsets as Byte_to_BASIC. cl_drilvl_subt is assembled little-endian
            // from 276–277 and kept unsigned.
            Var.marker = Subrecord[274];
            Var.reserved = Subrecord[275];
            Var.cl_drilvl_subt = System.Convert.ToUInt16(Subrecord[276] + Subrecord[277] * 256);


            return (Var);



        }//TERMINA 

    }//CLASS



}//NAMESPACE
