/*
 * Gives each command, setting, value, parameter and output identifier a fixed 16-bit number,
 * grouped by subsystem into blocks whose start values are set explicitly. Inside a block most
 * members carry no value, so each one is the member above plus one; the block's explicit start and
 * the order of its lines together fix every number. Index-suffixed families such as packet
 * replies, analog ports and voltage outputs follow simple base-plus-offset rules, and some
 * families share low digits across blocks. Several names share 0x0000, and bc2cmd_undefined takes
 * 0xffff, the largest ushort.
 */
using System.Linq;

using Norvator.Common.Comm.Packets;

namespace Norvator.Common.Comm.Extended
{
	/// <summary>
	/// The ushort base limits every member to 0x0000-0xFFFF, and a cast from any other ushort still
	/// yields a value of this type even when no name matches it.
	/// </summary>
	public enum bc2_cmd_type : ushort
	{
		// Commmand Types
		bc2cmd_null = 0x0000,
		/// <summary>
		/// Five names share 0x0000, so converting zero back to a name returns one of them with no
		/// promised choice, and two of them cannot both be case labels in one switch.
		/// </summary>
		bc2set_null = 0x0000,
		bc2val_null = 0x0000,
		bc2par_null = 0x0000,
		bc2out_null = 0x0000,
		bc2cmd_debug = 0x0001,

		// Unit settings 0x0003 - 0x001F
		bc2set_unit_settings_clear = 0x0003,

		// Setting management 0x0005 - 0x0007
		bc2cmd_setting_load = 0x0005,
		/// <summary>
		/// Implicit 0x0006, and bc2cmd_setting_list is 0x0007; inserting a line above them would
		/// shift both.
		/// </summary>
		bc2cmd_setting_save,
		bc2cmd_setting_list,

		// Unit settings 0x0003 - 0x001F
		bc2cmd_cli_delay = 0x000A,
		bc2set_unit_id = 0x0010,
		/// <summary>
		/// Runs on from 0x0010: channel 0x0011, can1 0x0012, can2 0x0013, leaving 0x0014 without a
		/// name.
		/// </summary>
		bc2set_unit_channel,
		bc2set_unit_can1_address,
		bc2set_unit_can2_address,
		bc2set_unit_bc1_compatibility = 0x0015,
		/// <summary>
		/// Follows the explicit 0x0015, so des_key is 0x0016 and bc2par_unit_bc1_hold is 0x0017.
		/// </summary>
		bc2set_unit_des_key,
		bc2par_unit_bc1_hold,
		bc2val_unit_com_status = 0x001C,

		// LCD messages: 0x0020 - 0x002F
		bc2val_unit_lcd_available = 0x0020,
		bc2out_lcd = 0x0021,

		// BC2-TSD Button Messages: 0x0022 - 0x0028
		bc2out_button = 0x0022,
		/// <summary>
		/// Explicit 0x0023 is bc2out_button plus one, and the next three follow as 0x0024 to
		/// 0x0026.
		/// </summary>
		bc2set_unit_lcd_can = 0x0023,
		bc2set_unit_button_can,
		bc2par_unit_screen_address,
		bc2par_unit_screen_button,

		// BC2-TSD Commands: 0x0030 - 0x003F
		bc2set_config_sensor = 0x0030,
		bc2set_config_formula,
		bc2set_config_button_pad = 0x003E,
		/// <summary>
		/// Counting from 0x003E, output_set is 0x003F and the relay and port parameters take 0x0040
		/// to 0x0043.
		/// </summary>
		bc2cmd_output_set,
		bc2par_output_relay,
		bc2par_output_portA,
		bc2par_output_portB,
		bc2par_output_portC,

		// BC2 Output Commands: 0x0060 - 0x007F
		bc2set_config_op_cmd_relay = 0x0060,
		/// <summary>
		/// Ports A, B and C follow the relay at 0x0061 to 0x0063; the function block below repeats
		/// the same order from 0x0080.
		/// </summary>
		bc2set_config_op_cmd_portA,
		bc2set_config_op_cmd_portB,
		bc2set_config_op_cmd_portC,

		// BC2 Output Functions: 0x0080 - 0x00BF
		bc2set_config_op_func_relay = 0x0080,
		bc2set_config_op_func_portA,
		bc2set_config_op_func_portB,
		bc2set_config_op_func_portC,

		// BC1 Radio Commands: 0x0C0 - 0x0CF
		bc2val_radio_mac0 = 0x00C0,
		/// <summary>
		/// Implicit from 0x00C0: mac1 0x00C1, mac2 0x00C2, temperature 0x00C3, voltage_mV 0x00C4.
		/// </summary>
		bc2val_radio_mac1,
		bc2val_radio_mac2,
		bc2val_radio_temperature,
		bc2val_radio_voltage_mV,
		bc2cmd_radio_diag = 0x00CF,
		bc2par_unit_bc2_internet = 0x00D0,

		// Unit: 00D1 - 00DF
		bc2cmd_unit_com_packet_out = 0x00D1,
		/// <summary>
		/// Counting from 0x00D1: in 0x00D2, send 0x00D3, forward 0x00D4, run 0x00D5.
		/// </summary>
		bc2cmd_unit_com_packet_in,
		bc2cmd_unit_com_packet_send,
		bc2cmd_unit_com_packet_forward,
		bc2cmd_unit_com_packet_run,

		// Signal Commands: 0x0118 - 0x011F
		bc2cmd_count = 0x0119,
		/// <summary>
		/// Counting from 0x0119: frequency 0x011A, counter 0x011B, counter_reset 0x011C,
		/// counter_set 0x011D.
		/// </summary>
		bc2cmd_frequency,
		bc2cmd_counter,
		bc2cmd_counter_reset,
		bc2cmd_counter_set,
		bc2cmd_setting_index = 0x0123,

		// BC2 cell/SkyWave: 0x0220-0x320
		bc2val_position_unixtime = 0x0220,
		/// <summary>
		/// Each line adds one to 0x0220, so the thirteenth, bc2val_skywave_async_mode, is 0x022C.
		/// </summary>
		bc2val_position_gpslat,
		bc2val_position_gpslong,
		bc2val_position_gpsalt,
		bc2val_position_gpsspeed,
		bc2val_position_gpshead,
		bc2val_skywave_cell_apn,
		bc2val_skywave_cell_server,
		bc2val_skywave_cell_status,
		bc2val_skywave_cell_signal,
		bc2val_skywave_satellite_state,
		bc2val_skywave_satellite_signal,
		bc2val_skywave_async_mode,

		// BC2 Flash management : 0x0520-0x0522
		bc2cmd_flash_read = 0x0520,
		bc2cmd_flash_write,
		bc2cmd_flash_erase,

		// BC2 Packet Management : 0x0605 - 0x063F
		bc2cmd_packet_update_diag = 0x0605,
		bc2cmd_packet_format,
		/// <summary>
		/// Explicit restart at 0x0610 after bc2cmd_packet_format took 0x0606; ddp_flags becomes
		/// 0x0611.
		/// </summary>
		bc2cmd_packet_flags = 0x0610,
		bc2cmd_packet_ddp_flags,

		// Packet replies : 0x0630 - 0x063F
		bc2cmd_packet_reply1 = 0x0630,
		/// <summary>
		/// Reply n is 0x0630 + n - 1, so reply16 is 0x063F; the request, format and format-request
		/// blocks below use the same rule from 0x0640, 0x0650 and 0x0660.
		/// </summary>
		bc2cmd_packet_reply2,
		bc2cmd_packet_reply3,
		bc2cmd_packet_reply4,
		bc2cmd_packet_reply5,
		bc2cmd_packet_reply6,
		bc2cmd_packet_reply7,
		bc2cmd_packet_reply8,
		bc2cmd_packet_reply9,
		bc2cmd_packet_reply10,
		bc2cmd_packet_reply11,
		bc2cmd_packet_reply12,
		bc2cmd_packet_reply13,
		bc2cmd_packet_reply14,
		bc2cmd_packet_reply15,
		bc2cmd_packet_reply16,

		// Packet requests : 0x0640 - 0x064F
		bc2cmd_packet_request1 = 0x0640,
		bc2cmd_packet_request2,
		bc2cmd_packet_request3,
		bc2cmd_packet_request4,
		bc2cmd_packet_request5,
		bc2cmd_packet_request6,
		bc2cmd_packet_request7,
		bc2cmd_packet_request8,
		bc2cmd_packet_request9,
		bc2cmd_packet_request10,
		bc2cmd_packet_request11,
		bc2cmd_packet_request12,
		bc2cmd_packet_request13,
		bc2cmd_packet_request14,
		bc2cmd_packet_request15,
		bc2cmd_packet_request16,

		// Packet formats : 0x0650 - 0x065F
		bc2set_packet_format1 = 0x0650,
		bc2set_packet_format2,
		bc2set_packet_format3,
		bc2set_packet_format4,
		bc2set_packet_format5,
		bc2set_packet_format6,
		bc2set_packet_format7,
		bc2set_packet_format8,
		bc2set_packet_format9,
		bc2set_packet_format10,
		bc2set_packet_format11,
		bc2set_packet_format12,
		bc2set_packet_format13,
		bc2set_packet_format14,
		bc2set_packet_format15,
		bc2set_packet_format16,

		// Packet format requests : 0x0660 - 0x066F
		bc2cmd_packet_request_format1 = 0x0660,
		bc2cmd_packet_request_format2,
		bc2cmd_packet_request_format3,
		bc2cmd_packet_request_format4,
		bc2cmd_packet_request_format5,
		bc2cmd_packet_request_format6,
		bc2cmd_packet_request_format7,
		bc2cmd_packet_request_format8,
		bc2cmd_packet_request_format9,
		bc2cmd_packet_request_format10,
		bc2cmd_packet_request_format11,
		bc2cmd_packet_request_format12,
		bc2cmd_packet_request_format13,
		bc2cmd_packet_request_format14,
		bc2cmd_packet_request_format15,
		bc2cmd_packet_request_format16,

		// CAN interface: 0x0820-0x082F
		bc2cmd_can_tx_msg = 0x0820,
		bc2cmd_can_rx_msg,
		/// <summary>
		/// Explicit 0x0824 leaves 0x0822 and 0x0823 unnamed; table_row and sniffer follow as 0x0825
		/// and 0x0826.
		/// </summary>
		bc2cmd_can_table = 0x0824,
		bc2cmd_can_table_row,
		bc2cmd_can_sniffer,

		// Analog inputs : 0x0A00 - 0x0A0F
		bc2val_analog_port1 = 0x0A00,
		/// <summary>
		/// Port n is 0x0A00 + n - 1, ending with port16 at 0x0A0F.
		/// </summary>
		bc2val_analog_port2,
		bc2val_analog_port3,
		bc2val_analog_port4,
		bc2val_analog_port5,
		bc2val_analog_port6,
		bc2val_analog_port7,
		bc2val_analog_port8,
		bc2val_analog_port9,
		bc2val_analog_port10,
		bc2val_analog_port11,
		bc2val_analog_port12,
		bc2val_analog_port13,
		bc2val_analog_port14,
		bc2val_analog_port15,
		bc2val_analog_port16,

		// Strings : 0x0AB0 - 0x0ABF
		bc2cmd_setting_string_clear = 0x0AB0,
		bc2cmd_setting_string_get,
		bc2cmd_setting_string_find,
		/// <summary>
		/// Explicit 0x0ABC, while clear, get and find ran 0x0AB0 to 0x0AB2.
		/// </summary>
		bc2cmd_setting_string_add = 0x0ABC,

		// Volt Outputs configuration cmds from TSD : 0x0C00 - 0x0C3F
		bc2par_voutput_trigger = 0x0C00,
		/// <summary>
		/// Value n is 0x0C00 + n, the trigger holding the zero offset, so value32 lands on 0x0C20.
		/// </summary>
		bc2par_voutput_value1,
		bc2par_voutput_value2,
		bc2par_voutput_value3,
		bc2par_voutput_value4,
		bc2par_voutput_value5,
		bc2par_voutput_value6,
		bc2par_voutput_value7,
		bc2par_voutput_value8,
		bc2par_voutput_value9,
		bc2par_voutput_value10,
		bc2par_voutput_value11,
		bc2par_voutput_value12,
		bc2par_voutput_value13,
		bc2par_voutput_value14,
		bc2par_voutput_value15,
		bc2par_voutput_value16,
		bc2par_voutput_value17,
		bc2par_voutput_value18,
		bc2par_voutput_value19,
		bc2par_voutput_value20,
		bc2par_voutput_value21,
		bc2par_voutput_value22,
		bc2par_voutput_value23,
		bc2par_voutput_value24,
		bc2par_voutput_value25,
		bc2par_voutput_value26,
		bc2par_voutput_value27,
		bc2par_voutput_value28,
		bc2par_voutput_value29,
		bc2par_voutput_value30,
		bc2par_voutput_value31,
		bc2par_voutput_value32,

		// Volt Outputs configuration replies from BC2 : 0x0C2C - 0x0C3F
		bc2val_voutput_value32 = 0x0C30,
		/// <summary>
		/// Numbered down but valued up: value32 0x0C30, value16 0x0C31, value8 0x0C32, value4
		/// 0x0C33.
		/// </summary>
		bc2val_voutput_value16,
		bc2val_voutput_value8,
		bc2val_voutput_value4,

		// Volt Outputs configuration cmds : 0x0C40 - 0x0C7F
		bc2set_voutput_timer_a = 0x0C40,
		bc2set_voutput_timer_b = 0x0C41,

		// Voltage Outputs
		bc2out_voutput = 0x0D00,
		/// <summary>
		/// Every member here has an explicit value 0x0D00 + n written in hex, so bc2out_voutput_10
		/// is 0x0D0A and bc2out_voutput_16 is 0x0D10; reordering these lines changes no number.
		/// </summary>
		bc2out_voutput_1 = 0x0D01,
		bc2out_voutput_2 = 0x0D02,
		bc2out_voutput_3 = 0x0D03,
		bc2out_voutput_4 = 0x0D04,
		bc2out_voutput_5 = 0x0D05,
		bc2out_voutput_6 = 0x0D06,
		bc2out_voutput_7 = 0x0D07,
		bc2out_voutput_8 = 0x0D08,
		bc2out_voutput_9 = 0x0D09,
		bc2out_voutput_10 = 0x0D0A,
		bc2out_voutput_11 = 0x0D0B,
		bc2out_voutput_12 = 0x0D0C,
		bc2out_voutput_13 = 0x0D0D,
		bc2out_voutput_14 = 0x0D0E,
		bc2out_voutput_15 = 0x0D0F,
		bc2out_voutput_16 = 0x0D10,
		bc2out_voutput_17 = 0x0D11,
		bc2out_voutput_18 = 0x0D12,
		bc2out_voutput_19 = 0x0D13,
		bc2out_voutput_20 = 0x0D14,
		bc2out_voutput_21 = 0x0D15,
		bc2out_voutput_22 = 0x0D16,
		bc2out_voutput_23 = 0x0D17,
		bc2out_voutput_24 = 0x0D18,
		bc2out_voutput_25 = 0x0D19,
		bc2out_voutput_26 = 0x0D1A,
		bc2out_voutput_27 = 0x0D1B,
		bc2out_voutput_28 = 0x0D1C,
		bc2out_voutput_29 = 0x0D1D,
		bc2out_voutput_30 = 0x0D1E,
		bc2out_voutput_31 = 0x0D1F,
		bc2out_voutput_32 = 0x0D20,

		// Voltage output actual positions : 0xD40 - 0xD5F
		bc2val_voutput_act_pos1 = 0x0D40,
		/// <summary>
		/// Unlike the outputs above, position n is 0x0D40 + n - 1: pos5 is 0x0D44 while
		/// bc2out_voutput_5 is 0x0D05.
		/// </summary>
		bc2val_voutput_act_pos2,
		bc2val_voutput_act_pos3,
		bc2val_voutput_act_pos4,
		bc2val_voutput_act_pos5,
		bc2val_voutput_act_pos6,
		bc2val_voutput_act_pos7,
		bc2val_voutput_act_pos8,
		bc2val_voutput_act_pos9,
		bc2val_voutput_act_pos10,
		bc2val_voutput_act_pos11,
		bc2val_voutput_act_pos12,
		bc2val_voutput_act_pos13,
		bc2val_voutput_act_pos14,
		bc2val_voutput_act_pos15,
		bc2val_voutput_act_pos16,
		bc2val_voutput_act_pos17,
		bc2val_voutput_act_pos18,
		bc2val_voutput_act_pos19,
		bc2val_voutput_act_pos20,
		bc2val_voutput_act_pos21,
		bc2val_voutput_act_pos22,
		bc2val_voutput_act_pos23,
		bc2val_voutput_act_pos24,
		bc2val_voutput_act_pos25,
		bc2val_voutput_act_pos26,
		bc2val_voutput_act_pos27,
		bc2val_voutput_act_pos28,
		bc2val_voutput_act_pos29,
		bc2val_voutput_act_pos30,
		bc2val_voutput_act_pos31,
		bc2val_voutput_act_pos32,

		// Timed Output: 0x0E00
		bc2out_voutput_timed = 0x0E00,

		// Engine Status: 0x1000 - 0x100F
		bc2val_engine_local_bus = 0x1000,
		bc2val_engine_status = 0x1001,
		bc2val_engine_hours = 0x1002,
		bc2val_engine_voltage_can = 0x1003,
		bc2val_engine_fuel_level = 0x1006,

		// Engine Rpm States: 0x1010 - 0x1013
		bc2val_engine_rpm = 0x1010,
		/// <summary>
		/// The rpm, setpoint and display blocks share one low-digit layout, with the base at +0 and
		/// can, 10 and 25 at +1, +2 and +3, so matching entries differ by 0x10.
		/// </summary>
		bc2val_engine_rpm_can = 0x1011,
		bc2val_engine_rpm_10 = 0x1012,
		bc2val_engine_rpm_25 = 0x1013,

		// Engine Rpm Setpoints: 0x1020 - 0x1023
		bc2par_engine_setrpm = 0x1020,
		bc2par_engine_setrpm_can = 0x1021,
		bc2par_engine_setrpm_10 = 0x1022,
		bc2par_engine_setrpm_25 = 0x1023,

		// Display Engine RPMs: 0x1030 - 0x1033
		bc2val_engine_disp_rpm = 0x1030,
		bc2val_engine_disp_rpm_can = 0x1031,
		bc2val_engine_disp_rpm_10 = 0x1032,
		bc2val_engine_disp_rpm_25 = 0x1033,

		// Other sensors
		bc2val_engine_temp = 0x1050,
		bc2val_engine_oil_pressure = 0x1060,

		// Engine DSC
		bc2set_engine_dsc_on = 0x1070,
		/// <summary>
		/// Counting from 0x1070, off through dsc_speed_max take 0x1071 to 0x1076; the tach pair
		/// restarts at 0x1081 and 0x1082.
		/// </summary>
		bc2set_engine_dsc_off,
		bc2set_engine_dsc_buffer,
		bc2set_engine_dsc_idle,
		bc2set_engine_ci_start,
		bc2set_engine_ci_stop,
		bc2set_engine_dsc_speed_max,
		bc2set_engine_tach_teeth = 0x1081,
		bc2set_engine_tach_mult,

		// PTO Settings
		bc2val_pto_rpm = 0x10A0,
		bc2set_pto_rpm_teeth = 0x10B0,
		bc2set_pto_rpm_mult = 0x10C0,

		// Commands
		bc2cmd_engine_stop = 0x1105,
		bc2cmd_engine_idle = 0x1106,
		bc2cmd_engine_start = 0x1107,

		// Outputs
		bc2out_engine_control = 0x1110,

		// Diagnostics
		bc2par_diag_engine_stop_count = 0x1115,
		/// <summary>
		/// Each done counter is its count plus 0x10: stop 0x1115 pairs with 0x1125, idle 0x1116
		/// with 0x1126, start 0x1117 with 0x1127.
		/// </summary>
		bc2par_diag_engine_idle_count,
		bc2par_diag_engine_start_count,
		bc2par_diag_engine_stop_count_done = 0x1125,
		bc2par_diag_engine_idle_count_done,
		bc2par_diag_engine_start_count_done,

		// Hose Pressure Settings : 0x1500-0x15FF
		bc2val_hose_pressure_in = 0x1501,
		/// <summary>
		/// Inlet and outlet pressure both end in 1, at 0x1501 and 0x1511, as do the aux pressures
		/// below.
		/// </summary>
		bc2val_hose_pressure_out = 0x1511,
		bc2val_hose_temperature_water = 0x1530,
		bc2set_hose_pressure_out_max = 0x1540,
		bc2set_hose_pressure_out_drop,

		// Hose Pressure Settings : 0x1550-0x155F
		bc2cmd_hose_pressure_in_ctrl = 0x1550,
		/// <summary>
		/// Counting from 0x1550: in_min 0x1551, in_max 0x1552, and the two _df settings 0x1553 and
		/// 0x1554.
		/// </summary>
		bc2par_hose_pressure_in_min,
		bc2par_hose_pressure_in_max,
		bc2set_hose_pressure_in_min_df,
		bc2set_hose_pressure_in_max_df,

		// Hose Flow Settings : 0x1560-0x157F
		bc2val_hose_flow_rate = 0x1560,
		bc2val_hose_flow_aux1_rate,
		bc2val_hose_flow_aux2_rate,
		bc2val_hose_flow_aux3_rate,
		bc2val_hose_flow_aux4_rate,
		/// <summary>
		/// Each sum is its rate plus 0x10, for example aux2 rate 0x1562 and aux2 sum 0x1572.
		/// </summary>
		bc2val_hose_flow_sum = 0x1570,
		bc2val_hose_flow_aux1_sum,
		bc2val_hose_flow_aux2_sum,
		bc2val_hose_flow_aux3_sum,
		bc2val_hose_flow_aux4_sum,	// 0x1574

		// Aux hose pressure settings: 0x15A0-0x15DF
		bc2val_hose_pressure_aux1 = 0x15A1,
		/// <summary>
		/// Aux n pressure is 0x15A1 + (n - 1) * 0x10, so each aux gets its own row of 16 values.
		/// </summary>
		bc2val_hose_pressure_aux2 = 0x15B1,
		bc2val_hose_pressure_aux3 = 0x15C1,
		bc2val_hose_pressure_aux4 = 0x15D1,

		// Tank Settings: 0x1610-0x163F
		bc2val_tank_level_main = 0x1610,
		/// <summary>
		/// Aux tanks 1 to 4 take 0x1611 to 0x1614, while max and min each have a single aux entry,
		/// at 0x1621 and 0x1631.
		/// </summary>
		bc2val_tank_level_aux1,
		bc2val_tank_level_aux2,
		bc2val_tank_level_aux3,
		bc2val_tank_level_aux4,
		bc2set_tank_main_max = 0x1620,
		bc2set_tank_aux_max,
		bc2set_tank_main_min = 0x1630,
		bc2set_tank_aux_min,	// 0x1631

		// Hydraulics : 0x1800-0x188F
		bc2val_hydraulic_pressure = 0x1810,
		/// <summary>
		/// Pressure, level and temperature each start a row at 0x1810, 0x1820 and 0x1830, with aux
		/// n at the row start plus n; for example, level aux3 is 0x1823.
		/// </summary>
		bc2val_hydraulic_pressure_aux1,
		bc2val_hydraulic_pressure_aux2,
		bc2val_hydraulic_pressure_aux3,
		bc2val_hydraulic_pressure_aux4,
		bc2val_hydraulic_level = 0x1820,
		bc2val_hydraulic_level_aux1,
		bc2val_hydraulic_level_aux2,
		bc2val_hydraulic_level_aux3,
		bc2val_hydraulic_level_aux4,
		bc2val_hydraulic_temp = 0x1830,
		bc2val_hydraulic_temp_aux1,
		bc2val_hydraulic_temp_aux2,
		bc2val_hydraulic_temp_aux3,
		bc2val_hydraulic_temp_aux4,

		// Compressors : 0x1A10-0x1A1F
		bc2val_compressor_pressure = 0x1A10,
		/// <summary>
		/// Same rule as hydraulics: aux n is 0x1A10 + n, up to aux4 at 0x1A14.
		/// </summary>
		bc2val_compressor_pressure_aux1,
		bc2val_compressor_pressure_aux2,
		bc2val_compressor_pressure_aux3,
		bc2val_compressor_pressure_aux4,

		// Value commands
		bc2cmd_send_text = 0x2022,

		// SkyWave command : 0x2100
		bc2cmd_skywave_status = 0x2102,

		// Bootloader : 0x1FFF
		bc2cmd_bootloader = 0x1FFF,
		/// <summary>
		/// Sits at 0x1F20, below bc2cmd_bootloader at 0x1FFF and the 0x2xxx commands declared
		/// before it; member order has no effect on explicit values.
		/// </summary>
		bc2cmd_reset = 0x1F20,

		// Diagnostic Commands
		bc2par_diag_radio_rx_error = 0x7001,
		/// <summary>
		/// Implicit 0x7002, one past bc2par_diag_radio_rx_error.
		/// </summary>
		bc2par_diag_skywave_rx_error,

		// Undefined
		bc2cmd_undefined = 0xffff
	}
}
