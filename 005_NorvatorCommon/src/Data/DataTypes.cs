/*
 * Defines a catalogue of numeric channel identifiers stored as 16-bit values, and attaches
 * metadata to each one through attributes: a short tag, the allowed display units, a measurement
 * kind, the raw storage type, and where given a value range, scale factor, offset, decimal places,
 * change threshold, a hide flag, or a link to another channel. Nothing here reads the attributes;
 * their effect depends on code elsewhere that reflects over the enum. Some scale arguments are
 * constant expressions that evaluate at compile time, for example 0.04*625.0 is 25, 0.25*16.0 is
 * 4, 0.025*4 is 0.1, 0.05*1000.0 is 50 and 1.0/20.0 is 0.05.
 */
using System;
using System.ComponentModel;

namespace Norvator.Common.Data
{
    /// <summary>
    /// Every member sets its number explicitly, so moving members around in the source does not
    /// change any stored or transmitted value, but renumbering one does. The underlying type is
    /// short, so a new identifier must lie between -32768 and 32767. Each number should stay
    /// unique, because two names on one value make a name lookup from that number ambiguous.
    /// Extrapolate arguments such as DataTypes.Flow refer back to other members of this same enum,
    /// so renaming a member means updating those references too.
    /// </summary>
    public enum DataTypes : short
    {
        /// <summary>
        /// Zero is the value that default(DataTypes) and any field left unassigned will hold, so an
        /// identifier that was never set reads as None rather than as a real channel.
        /// </summary>
        [HideFromUser]
        [Description("None")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        None = 0,


        /// <summary>
        /// Unit ID Section 1
        /// </summary>
        [HideFromUser]
        [Description("UID_1")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [DataType(typeof(uint))]
        UID_1 = 13,

        /// <summary>
        /// Unit ID Section 2
        /// </summary>
        [HideFromUser]
        [Description("UID_2")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [DataType(typeof(uint))]
        UID_2 = 14,

        /// <summary>
        /// Unit ID Section 3
        /// </summary>
        [HideFromUser]
        [Description("UID_3")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [DataType(typeof(uint))]
        UID_3 = 15,



        /// <summary>
        /// Communication Protocol Status
        /// </summary>
        [HideFromUser]
        [Description("COMM_STATUS")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [DataType(typeof(byte))]
        CommStatus = 28,

        /// <summary>
        /// Device Communication Settings
        /// </summary>
        [HideFromUser]
        [Description("COMM_MODES")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [DataType(typeof(byte))]
        DeviceCommModes = 30,

        /// <summary>
        /// Binary Device Type
        /// </summary>
        [HideFromUser]
        [Description("DEVICE_TYPE")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [DataType(typeof(byte))]
        DeviceType = 31,


        /// <summary>
        /// Engine Speed
        /// </summary>
        [Description("RPM")]
        [Units(DataUnits.RevolutionsPerMinute)]
        [Range(0.0d, 3000.0d)]
        [Scale(0.04*625.0d)]
        [MeasurementType(MeasurementType.RotationalSpeed)]
        [DataType(typeof(byte))]
        RPM = 4147,

        /// <summary>
        /// Actual Engine - Percent Torque
        /// </summary>
        [Description("RPM_ACTUAL")]
        [Units(DataUnits.RevolutionsPerMinute)]
        [Range(0.0d, 3000.0d)]
        [MeasurementType(MeasurementType.RotationalSpeed)]
        [DataType(typeof(ushort))]
        RPMActual = 4112,

        
        /// <summary>
        /// PTO RPM
        /// </summary>
        [Description("PTO_RPM")]
        [Units(DataUnits.RevolutionsPerMinute)]
        [Range(0.0d, 3000.0d)]
        [MeasurementType(MeasurementType.RotationalSpeed)]
        [DataType(typeof(ushort))]
        PTO_RPM = 4256,


        /// <summary>
        /// Inlet Pressure
        /// </summary>
        [Description("P_IN")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 230.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(byte))]
        PressureIn = 5377,

        /// <summary>
        /// Outlet Pressure
        /// </summary>
        [Description("P_OUT")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 230.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(byte))]
        PressureOut = 5393,

        /// <summary>
        /// P_Aux1
        /// </summary>
        [Description("P_AUX1")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 230.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(byte))]
        PressureAux1 = 5537,

        /// <summary>
        /// P_Aux2
        /// </summary>
        [Description("P_AUX2")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 230.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(byte))]
        PressureAux2 = 5553,

        /// <summary>
        /// P_Aux3
        /// </summary>
        [Description("P_AUX3")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 230.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(byte))]
        PressureAux3 = 5569,

        /// <summary>
        /// P_Aux4
        /// </summary>
        [Description("P_AUX4")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 230.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(byte))]
        PressureAux4 = 5585,


        /// <summary>
        /// Actual Fuel Economy
        /// </summary>
        [Description("FUEL_ECON")]
        [Units(DataUnits.MillilitresPerHour, DataUnits.GallonsPerHour, DataUnits.LitresPerHour)]
        [MeasurementType(MeasurementType.VolumetricFlowRate)]
        [Range(0.0d, 20000d)]
        [Scale(0.05 * 1000.0d)]
        [DataType(typeof(ushort))]
        FuelEconomy = 4103,



        /// <summary>
        /// Actual Engine - Percent Torque
        /// </summary>
        [Description("TORQUE")]
        [Units(DataUnits.Percent)]
        [MeasurementType(MeasurementType.Force)]
        [Range(-125, 125d)]
        [Translate(-125)]
        [DataType(typeof(byte))]
        EngineTorque = 4111,



        /// <summary>
        ///Diesel Exhaust Fluid
        /// </summary>
        [Description("DEF")]
        [Units(DataUnits.Percent)]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        [MeasurementType(MeasurementType.Percent)]
        [DataType(typeof(byte))]
        DEFLevel = 4609,



        /// <summary>
        /// Actual Hydraulic Pressure
        /// </summary>
        [Description("HYD_PRESS")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 3100.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(ushort))]
        HydraulicPressure = 6160,

        /// <summary>
        /// Actual Hydraulic Pressure 1
        /// </summary>
        [Description("HYD_AUX1")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 3100.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(ushort))]
        HydraulicPressureAux1 = 6161,

        /// <summary>
        /// Actual Hydraulic Pressure 2
        /// </summary>
        [Description("HYD_AUX2")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 3100.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(ushort))]
        HydraulicPressureAux2 = 6162,

        /// <summary>
        /// Actual Hydraulic Pressure 3
        /// </summary>
        [Description("HYD_AUX3")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 3100.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(ushort))]
        HydraulicPressureAux3 = 6163,

        /// <summary>
        /// Actual Hydraulic Pressure 4
        /// </summary>
        [Description("HYD_AUX4")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 3100.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(ushort))]
        HydraulicPressureAux4 = 6164,





        /// <summary>
        ///Hydraulic Oil Level
        /// </summary>
        [Description("HYD_LVL")]
        [Units(DataUnits.Percent)]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        [MeasurementType(MeasurementType.LinearDistance)]
        [DataType(typeof(byte))]
        HydraulicLevel = 6176,

        /// <summary>
        ///Hydraulic Oil Level 1
        /// </summary>
        [Description("HYD_LVL_1")]
        [Units(DataUnits.Percent)]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        [MeasurementType(MeasurementType.LinearDistance)]
        [DataType(typeof(byte))]
        HydraulicLevelAux1 = 6177,

        /// <summary>
        ///Hydraulic Oil Level 2
        /// </summary>
        [Description("HYD_LVL_2")]
        [Units(DataUnits.Percent)]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        [MeasurementType(MeasurementType.LinearDistance)]
        [DataType(typeof(byte))]
        HydraulicLevelAux2 = 6178,

        /// <summary>
        ///Hydraulic Oil Level 3
        /// </summary>
        [Description("HYD_LVL_3")]
        [Units(DataUnits.Percent)]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        [MeasurementType(MeasurementType.LinearDistance)]
        [DataType(typeof(byte))]
        HydraulicLevelAux3 = 6179,

        /// <summary>
        ///Hydraulic Oil Level 4
        /// </summary>
        [Description("HYD_LVL_4")]
        [Units(DataUnits.Percent)]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        [MeasurementType(MeasurementType.LinearDistance)]
        [DataType(typeof(byte))]
        HydraulicLevelAux4 = 6180,





        /// <summary>
        /// Hydraulic Fluid Temperature
        /// </summary>
        [Description("HYD_TEMP")]
        [Units(DataUnits.Celsius, DataUnits.Fahrenheit)]
        [Range(0.0d, 100.0d)]
        [MeasurementType(MeasurementType.Temperature)]
        [DecimalPlaces(DataUnits.Fahrenheit, 1)]
        [DataType(typeof(byte))]
        HydraulicFluidTemperature = 6192,

        /// <summary>
        /// Hydraulic Fluid Temperature
        /// </summary>
        [Description("HYD_TEMP_1")]
        [Units(DataUnits.Celsius, DataUnits.Fahrenheit)]
        [Range(0.0d, 100.0d)]
        [MeasurementType(MeasurementType.Temperature)]
        [DecimalPlaces(DataUnits.Fahrenheit, 1)]
        [DataType(typeof(byte))]
        HydraulicFluidTemperatureAux1 = 6193,

        /// <summary>
        /// Hydraulic Fluid Temperature
        /// </summary>
        [Description("HYD_TEMP_2")]
        [Units(DataUnits.Celsius, DataUnits.Fahrenheit)]
        [Range(0.0d, 100.0d)]
        [MeasurementType(MeasurementType.Temperature)]
        [DecimalPlaces(DataUnits.Fahrenheit, 1)]
        [DataType(typeof(byte))]
        HydraulicFluidTemperatureAux2 = 6194,

        /// <summary>
        /// Hydraulic Fluid Temperature
        /// </summary>
        [Description("HYD_TEMP_3")]
        [Units(DataUnits.Celsius, DataUnits.Fahrenheit)]
        [Range(0.0d, 100.0d)]
        [MeasurementType(MeasurementType.Temperature)]
        [DecimalPlaces(DataUnits.Fahrenheit, 1)]
        [DataType(typeof(byte))]
        HydraulicFluidTemperatureAux3 = 6195,

        /// <summary>
        /// Hydraulic Fluid Temperature
        /// </summary>
        [Description("HYD_TEMP_4")]
        [Units(DataUnits.Celsius, DataUnits.Fahrenheit)]
        [Range(0.0d, 100.0d)]
        [MeasurementType(MeasurementType.Temperature)]
        [DecimalPlaces(DataUnits.Fahrenheit, 1)]
        [DataType(typeof(byte))]
        HydraulicFluidTemperatureAux4 = 6196,



        /// <summary>
        /// Compressor Pressure
        /// </summary>
        [Description("COMPRESSOR")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 250.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(byte))]
        CompressorPressure = 6672,

        /// <summary>
        /// Compressor 2 Pressure
        /// </summary>
        [Description("COMP_AUX1")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 250.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(byte))]
        CompressorPressureAux1 = 6673,

        /// <summary>
        /// Compressor 3 Pressure
        /// </summary>
        [Description("COMP_AUX2")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 250.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(byte))]
        CompressorPressureAux2 = 6674,

        /// <summary>
        /// Compressor 4 Pressure
        /// </summary>
        [Description("COMP_AUX3")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 250.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(byte))]
        CompressorPressureAux3 = 6675,

        /// <summary>
        /// Compressor 5 Pressure
        /// </summary>
        [Description("COMP_AUX4")]
        [Units(DataUnits.PoundsPerSquareInch, DataUnits.Kilopascals, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 250.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(byte))]
        CompressorPressureAux4 = 6676,



        /// <summary>
        /// Engine Oil Pressure
        /// </summary>
        [Description("OIL_PRESS")]
        [Units(DataUnits.Kilopascals, DataUnits.PoundsPerSquareInch, DataUnits.MilliBars, DataUnits.Bars)]
        [Range(0.0d, 964.0d)]
        [MeasurementType(MeasurementType.Pressure)]
        [Scale(0.25*16.0d)]
        [DecimalPlaces(DataUnits.Bars, 1)]
        [DataType(typeof(byte))]
        OilPressure = 4192,



        /// <summary>
        /// Engine Temperature
        /// </summary>
        [Description("ENG_TEMP")]
        [Units(DataUnits.Celsius, DataUnits.Fahrenheit)]
        [Range(0.0d, 105.0d)]
        [Translate(-40)]
        [MeasurementType(MeasurementType.Temperature)]
        [DecimalPlaces(DataUnits.Fahrenheit, 1)]
        [DataType(typeof(byte))]
        EngineTemperature = 4176,



        /// <summary>
        /// Actual Flow Rate 
        /// </summary>
        [Description("FLOW")]
        [Units(DataUnits.LitresPerSecond, DataUnits.GallonsPerMinute, DataUnits.ImperialGallonsPerMinute, DataUnits.BarrelsPerMinute, DataUnits.CubicMetresPerHour)]
        [Range(0.0d, 252.0d)]
        [Scale(0.025*4)]
        [MeasurementType(MeasurementType.VolumetricFlowRate)]
        [DecimalPlaces(DataUnits.CubicMetresPerHour, 2)]
        [DataType(typeof(ushort))]
        Flow = 5472,

        /// <summary>
        /// Flow Rate Volume
        /// </summary>
        [Description("FLOW_SUM")]
        [Units(DataUnits.Litres, DataUnits.Gallons, DataUnits.ImperialGallons, DataUnits.Barrels, DataUnits.CubicMetres, DataUnits.AcreFeet)]
        [Range(0.0d, Int32.MaxValue)]
        [Scale(0.1)]
        [MeasurementType(MeasurementType.Volume)]
        [DecimalPlaces(DataUnits.AcreFeet, 2)]
        [DataType(typeof(uint))]
        [Extrapolate(DataTypes.Flow)]
        FlowSum = 5488,

        /// <summary>
        /// Actual Flow Rate 
        /// </summary>
        [Description("FLOW_AUX1")]
        [Units(DataUnits.LitresPerSecond, DataUnits.GallonsPerMinute, DataUnits.ImperialGallonsPerMinute, DataUnits.BarrelsPerMinute, DataUnits.CubicMetresPerHour)]
        [Range(0.0d, 252.0d)]
        [Scale(0.025 * 4)]
        [MeasurementType(MeasurementType.VolumetricFlowRate)]
        [DecimalPlaces(DataUnits.CubicMetresPerHour, 2)]
        [DataType(typeof(ushort))]
        FlowAux1 = 5473,

        /// <summary>
        /// Actual Flow Rate 
        /// </summary>
        [Description("FLOW_AUX2")]
        [Units(DataUnits.LitresPerSecond, DataUnits.GallonsPerMinute, DataUnits.ImperialGallonsPerMinute, DataUnits.BarrelsPerMinute, DataUnits.CubicMetresPerHour)]
        [Range(0.0d, 252.0d)]
        [Scale(0.025 * 4)]
        [MeasurementType(MeasurementType.VolumetricFlowRate)]
        [DecimalPlaces(DataUnits.CubicMetresPerHour, 2)]
        [DataType(typeof(ushort))]
        FlowAux2 = 5474,

        /// <summary>
        /// Actual Flow Rate 
        /// </summary>
        [Description("FLOW_AUX3")]
        [Units(DataUnits.LitresPerSecond, DataUnits.GallonsPerMinute, DataUnits.ImperialGallonsPerMinute, DataUnits.BarrelsPerMinute, DataUnits.CubicMetresPerHour)]
        [Range(0.0d, 252.0d)]
        [Scale(0.025 * 4)]
        [MeasurementType(MeasurementType.VolumetricFlowRate)]
        [DecimalPlaces(DataUnits.CubicMetresPerHour, 2)]
        [DataType(typeof(ushort))]
        FlowAux3 = 5475,

        /// <summary>
        /// Actual Flow Rate 
        /// </summary>
        [Description("FLOW_AUX4")]
        [Units(DataUnits.LitresPerSecond, DataUnits.GallonsPerMinute, DataUnits.ImperialGallonsPerMinute, DataUnits.BarrelsPerMinute, DataUnits.CubicMetresPerHour)]
        [Range(0.0d, 252.0d)]
        [Scale(0.025 * 4)]
        [MeasurementType(MeasurementType.VolumetricFlowRate)]
        [DecimalPlaces(DataUnits.CubicMetresPerHour, 2)]
        [DataType(typeof(ushort))]
        FlowAux4 = 5476,

        /// <summary>
        /// Flow Rate Volume
        /// </summary>
        [Description("FLOW_SUM1")]
        [Units(DataUnits.Litres, DataUnits.Gallons, DataUnits.ImperialGallons, DataUnits.Barrels, DataUnits.CubicMetres, DataUnits.AcreFeet)]
        [Range(0.0d, Int32.MaxValue)]
        [Scale(0.1)]
        [MeasurementType(MeasurementType.Volume)]
        [DecimalPlaces(DataUnits.AcreFeet, 2)]
        [DataType(typeof(uint))]
        [Extrapolate(DataTypes.FlowAux1)]
        FlowSumAux1 = 5489,

        /// <summary>
        /// Flow Rate Volume
        /// </summary>
        [Description("FLOW_SUM2")]
        [Units(DataUnits.Litres, DataUnits.Gallons, DataUnits.ImperialGallons, DataUnits.Barrels, DataUnits.CubicMetres, DataUnits.AcreFeet)]
        [Range(0.0d, Int32.MaxValue)]
        [Scale(0.1)]
        [MeasurementType(MeasurementType.Volume)]
        [DecimalPlaces(DataUnits.AcreFeet, 2)]
        [DataType(typeof(uint))]
        [Extrapolate(DataTypes.FlowAux2)]
        FlowSumAux2 = 5490,

        /// <summary>
        /// Flow Rate Volume
        /// </summary>
        [Description("FLOW_SUM3")]
        [Units(DataUnits.Litres, DataUnits.Gallons, DataUnits.ImperialGallons, DataUnits.Barrels, DataUnits.CubicMetres, DataUnits.AcreFeet)]
        [Range(0.0d, Int32.MaxValue)]
        [Scale(0.1)]
        [MeasurementType(MeasurementType.Volume)]
        [DecimalPlaces(DataUnits.AcreFeet, 2)]
        [DataType(typeof(uint))]
        [Extrapolate(DataTypes.FlowAux3)]
        FlowSumAux3 = 5491,

        /// <summary>
        /// Flow Rate Volume
        /// </summary>
        [Description("FLOW_SUM4")]
        [Units(DataUnits.Litres, DataUnits.Gallons, DataUnits.ImperialGallons, DataUnits.Barrels, DataUnits.CubicMetres, DataUnits.AcreFeet)]
        [Range(0.0d, Int32.MaxValue)]
        [Scale(0.1)]
        [MeasurementType(MeasurementType.Volume)]
        [DecimalPlaces(DataUnits.AcreFeet, 2)]
        [DataType(typeof(uint))]
        [Extrapolate(DataTypes.FlowAux4)]
        FlowSumAux4 = 5492,



        /// <summary>
        /// Level - Depth
        /// </summary>
        [HideFromUser]
        [Description("LEVEL")]
        [Units(DataUnits.Inches)]
        [MeasurementType(MeasurementType.LinearDistance)]
        [DataType(typeof(byte))]
        Level = 10,



        /// <summary>
        /// Water Temperature
        /// </summary>
        [Description("WATER_TEMP")]
        [Units(DataUnits.Fahrenheit, DataUnits.Celsius)]
        [Range(0.0d, 220.0d)]
        [MeasurementType(MeasurementType.Temperature)]
        [DecimalPlaces(DataUnits.Fahrenheit, 1)]
        [DataType(typeof(byte))]
        WaterTemperature = 5424,



        /// <summary>
        /// Unit ID
        /// </summary>
        [HideFromUser]
        [Description("ID")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [DataType(typeof(byte))]
        UnitID = 16,

        /// <summary>
        /// Base Channel
        /// </summary>
        [HideFromUser]
        [Description("CHANNEL")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [DataType(typeof(byte))]
        Channel = 17,

        /// <summary>
        /// Raw UTC Time Stamp
        /// </summary>
        [Description("UTC_TIME")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(uint))]
        UnixTime = 544,

        /// <summary>
        /// GPS Latitude Coordinate
        /// </summary>
        [Description("LATITUDE")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(int))]
        [ChangeThreshold(75)]
        Latitude = 545,

        /// <summary>
        /// GPS Longitude Coordinate
        /// </summary>
        [Description("LONGITUDE")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(int))]
        [ChangeThreshold(60)]
        Longitude = 546,

        /// <summary>
        /// GPS Altitude Coordinate
        /// </summary>
        [Description("ALTITUDE")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(ushort))]
        Altitude = 547,

        /// <summary>
        /// GPS Speed
        /// </summary>
        [Description("GPS_SPEED")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(ushort))]
        Speed = 548,

        /// <summary>
        /// GPS Heading
        /// </summary>
        [Description("GPS_HEADING")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(ushort))]
        Heading = 549,


        /// <summary>
        /// Cellular Access Point Name
        /// </summary>
        [Description("CELL_APN")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(byte))]
        CellAPNConnected = 550,

        /// <summary>
        /// Cellular Server
        /// </summary>
        [Description("CELL_SERVER")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(byte))]
        CellServerConnected = 551,

        /// <summary>
        /// Cellular Status
        /// </summary>
        [Description("CELL_STATUS")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(byte))]
        CellStatus = 552,

        /// <summary>
        /// Cellular Signal Strength
        /// </summary>
        [Description("CELL_SIGNAL")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(byte))]
        CellSignal = 553,


        /// <summary>
        /// Satellite Status
        /// </summary>
        [Description("SAT_STATE")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(byte))]
        SatelliteState = 554,

        /// <summary>
        ///  Satellite Signal Strength
        /// </summary>
        [Description("SAT_SIGNAL")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(byte))]
        SatelliteSignal = 555,



        /// <summary>
        /// System On-Chip GPS Status
        /// </summary>
        [Description("SOC_GPS_STATUS")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(byte))]
        SOCGPSStatus = 561,

        /// <summary>
        /// System On-Chip GPS UTC
        /// </summary>
        [Description("SOC_GPS_UTC_TIME")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(uint))]
        SOCGPSUTCTime = 562,

        /// <summary>
        /// System On-Chip GPS Satellites In View
        /// </summary>
        [Description("SOC_GPS_SATSINVIEW")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(byte))]
        SOCGPSSatsInView = 563,

        /// <summary>
        /// System On-Chip GPS Satellites Used For Fix
        /// </summary>
        [Description("SOC_GPS_SATSUSED")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(byte))]
        SOCGPSSatsUsed = 564,

        /// <summary>
        /// System On-Chip GPS Signal Strength
        /// </summary>
        [Description("SOC_GPS_SNR")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(byte))]
        SOCGPSSNR = 565,

        /// <summary>
        /// System On-Chip GPS Latitude
        /// </summary>
        [Description("SOC_GPS_LAT")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(uint))]
        SOCGPSLat = 566,

        /// <summary>
        /// System On-Chip GPS Longitude
        /// </summary>
        [Description("SOC_GPS_LON")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(uint))]
        SOCGPSLon = 567,

        /// <summary>
        /// System On-Chip GPS Altitude
        /// </summary>
        [Description("SOC_GPS_ALT")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(ushort))]
        SOCGPSAlt = 568,

        /// <summary>
        /// System On-Chip GPS Speed
        /// </summary>
        [Description("SOC_GPS_SPEED")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(ushort))]
        SOCGPSSpeed = 569,

        /// <summary>
        /// System On-Chip GPS Heading
        /// </summary>
        [Description("SOC_GPS_HEAD")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(ushort))]
        SOCGPSHead = 570,



        /// <summary>
        /// System On-Chip Cellular UTC
        /// </summary>
        [Description("SOC_CELL_UTC_TIME")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(uint))]
        SOCCELLUTCTime = 577,

        /// <summary>
        /// System On-Chip Cellular Failure
        /// 0 None
        /// 1 824 QCB_SIG_TIMEOUT
        /// 2 846 QCB_SIG_RETRY
        /// 3 871 QCB_SIG_CANCEL
        /// 4 894 QCB_SIG_FED
        /// 5 1,023 QCB_SIG_NORMAL_FED
        /// 6 1,062 QCB_SIG_EMERGENCY_FED
        /// 7 1,396 QCB_SIG_PENDING
        /// </summary>
        [Description("SOC_CELL_FAILURE")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(byte))]
        SOCCELLFailure = 578,

        /// <summary>
        /// System On-Chip Cellular State
        /// 0 None
        /// 1 QMI_PDS_OPTIN_STATUS_CM_NONE
        /// 2 QMI_PDS_OPTIN_STATUS_CM_IGNORE
        /// 3 QMI_PDS_OPTIN_STATUS_NORMAL
        /// 4 QMI_PDS_OPTIN_STATUS_EMERGENCY
        /// </summary>
        [Description("SOC_CELL_STATE")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(byte))]
        SOCCELLState = 579,

        /// <summary>
        /// System On-Chip Cellular Power
        /// </summary>
        [Description("SOC_CELL_SIGNAL_QUALITY")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(byte))]
        SOCCELLSignalQuality = 580,

        /// <summary>
        /// System On-Chip Cellular Signal Time
        /// </summary>
        [Description("SOC_CELL_SIGNAL_RECENT")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(byte))]
        SOCCELLSignalRecent = 581,

        /// <summary>
        /// System On-Chip Cellular RAT
        /// 0 CDMA
        /// 1 HDR
        /// 2 GSM
        /// 3 WCDMA
        /// 4 GPS
        /// 5 WLAN
        /// 6 LTE
        /// </summary>
        [Description("SOC_CELL_ACCESS_TECH")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(byte))]
        SOCCELLAccessTech = 582,

        /// <summary>
        /// System On-Chip Cellular Network Info
        /// </summary>
        [Description("SOC_CELL_MCCMNC")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [HideFromUser]
        [DataType(typeof(uint))]
        SOCCELLMCCMNC = 585,




        /// <summary>
        /// Engine And Command Status
        /// Used For Engine State And Command There Of
        /// </summary>
        [HideFromUser]
        [Description("ENG_STATUS")]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [DataType(typeof(byte))]
        EngineStatus = 4097,



        /// <summary>
        /// Engine Total Hours
        /// </summary>
        [HideFromUser]
        [Description("ENG_HOURS")]
        [Units(DataUnits.Hours)]
        [Scale(0.05)]
        [DecimalPlaces(DataUnits.Hours, 2)]
        [MeasurementType(MeasurementType.Time)]
        [DataType(typeof(uint))]
        EngineHours = 4098,



        /// <summary>
        /// Engine Battery Voltage
        /// </summary>
        [Description("BATTERY")]
        [Units(DataUnits.Volts)]
        [Range(6.0d, 16.0d)]
        [Scale(1.0/20.0)]
        [DecimalPlaces(DataUnits.Volts, 1)]
        [MeasurementType(MeasurementType.Voltage)]
        [DataType(typeof(ushort))]
        EngineBattery = 4099,
        



        /// <summary>
        /// Actual Fuel Level
        /// </summary>
        [Description("FUEL")]
        [Units(DataUnits.Percent)]
        [Range(0.0d, 100.0d)]
        [Scale(0.4)]
        [DecimalPlaces(DataUnits.Percent, 1)]
        [MeasurementType(MeasurementType.Percent)]
        [DataType(typeof(byte))]
        Fuel = 4102,



        /// <summary>
        /// Engine Event Count
        /// Started
        /// </summary>
        [Description("#STOP_STARTED")]
        [HideFromUser]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [DataType(typeof(byte))]
        EC_StopInitiatedCount = 4373,
        
        /// <summary>
        /// Engine Event Count
        /// Completed
        /// </summary>
        [Description("#STOP_DONE")]
        [HideFromUser]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [DataType(typeof(byte))]
        EC_StopCompleteCount = 4389,

        /// <summary>
        /// Engine Event Count
        /// Started
        /// </summary>
        [Description("#START_STARTED")]
        [HideFromUser]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [DataType(typeof(byte))]
        EC_StartInitiatedCount = 4375,
        
        /// <summary>
        /// Engine Event Count
        /// Completed
        /// </summary>
        [Description("#START_DONE")]
        [HideFromUser]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [DataType(typeof(byte))]
        EC_StartCompleteCount = 4391,

        /// <summary>
        /// Engine Event Count
        /// Started
        /// </summary>
        [Description("#IDLE_STARTED")]
        [HideFromUser]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [DataType(typeof(byte))]
        EC_IdleInitiatedCount = 4374,

        /// <summary>
        /// Engine Event Count
        /// Completed
        /// </summary>
        [Description("#IDLE_DONE")]
        [HideFromUser]
        [Units(DataUnits.None)]
        [MeasurementType(MeasurementType.None)]
        [DataType(typeof(byte))]
        EC_IdleCompleteCount = 4390,



        /// <summary>
        /// Peak Pressure During Flush
        /// </summary>
        [MeasurementType(MeasurementType.None)]
        [Units(DataUnits.PoundsPerSquareInch)]
        [HideFromUser]
        [DataType(typeof(byte))]
        HosePressureOutMax = 5440,

        /// <summary>
        /// Pressure Drop
        /// </summary>
        [MeasurementType(MeasurementType.None)]
        [Units(DataUnits.PoundsPerSquareInch)]
        [HideFromUser]
        [DataType(typeof(byte))]
        HosePressureOutDrop = 5441,

        /// <summary>
        /// Low Pressure Alarm Threshold
        /// </summary>
        [MeasurementType(MeasurementType.None)]
        [Units(DataUnits.PoundsPerSquareInch)]
        [HideFromUser]
        [DataType(typeof(byte))]
        HosePressureInMin = 5457,

        /// <summary>
        /// High Pressure Alarm Threshold
        /// </summary>
        [MeasurementType(MeasurementType.None)]
        [Units(DataUnits.PoundsPerSquareInch)]
        [HideFromUser]
        [DataType(typeof(byte))]
        HosePressureInMax = 5458,

        /// <summary>
        /// Default Low Pressure Alarm Threshold
        /// </summary>
        [MeasurementType(MeasurementType.None)]
        [Units(DataUnits.PoundsPerSquareInch)]
        [HideFromUser]
        [DataType(typeof(byte))]
        HosePressureInMinDefault = 5459,

        /// <summary>
        /// Default High Pressure Alarm Threshold
        /// </summary>
        [MeasurementType(MeasurementType.None)]
        [Units(DataUnits.PoundsPerSquareInch)]
        [HideFromUser]
        [DataType(typeof(byte))]
        HosePressureInMaxDefault = 5460,

        /// <summary>
        /// Pump Vs Fuel Consumption Ratio
        /// </summary>
        [Description("PUMP:FUEL")]
        [MeasurementType(MeasurementType.Ratio)]
        [Units(DataUnits.None)]
        [Range(0.0d, 100000.0d)]
        [DecimalPlaces(DataUnits.None, 1)]
        [DataType(typeof(float))]
        HosePumpFuelRatio = 5471,






        /// <summary>
        /// Tank Level
        /// </summary>
        [Description("TANKLVL")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.4)]
        TankLevel = 5648,

        /// <summary>
        /// Tank Level
        /// </summary>
        [Description("TANKLVL1")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [HideFromUser]
        [Range(0.0d, 100.0d)]
        [Scale(0.4)]
        TankLevelAux1 = 5649,

        /// <summary>
        /// Tank Level
        /// </summary>
        [Description("TANKLVL2")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [HideFromUser]
        [Range(0.0d, 100.0d)]
        [Scale(0.4)]
        TankLevelAux2 = 5650,

        /// <summary>
        /// Tank Level
        /// </summary>
        [Description("TANKLVL3")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [HideFromUser]
        [Range(0.0d, 100.0d)]
        [Scale(0.4)]
        TankLevelAux3 = 5651,

        /// <summary>
        /// Tank Level
        /// </summary>
        [Description("TANKLVL4")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [HideFromUser]
        [Range(0.0d, 100.0d)]
        [Scale(0.4)]
        TankLevelAux4 = 5652,




        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS1")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition1 = 3392,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS2")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition2 = 3393,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS3")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition3 = 3394,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS4")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition4 = 3395,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS5")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition5 = 3396,
        
        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS6")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition6 = 3397,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS7")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition7 = 3398,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS8")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition8 = 3399,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS9")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition9 = 3400,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS10")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition10 = 3401,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS11")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition11 = 3402,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS12")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition12 = 3403,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS13")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition13 = 3404,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS14")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition14 = 3405,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS15")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition15 = 3406,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS16")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition16 = 3407,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS17")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition17 = 3408,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS18")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition18 = 3409,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS19")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition19 = 3410,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS20")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition20 = 3411,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS21")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition21 = 3412,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS22")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition22 = 3413,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS23")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition23 = 3414,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS24")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition24 = 3415,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS25")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition25 = 3416,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS26")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition26 = 3417,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS27")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition27 = 3418,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS28")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition28 = 3419,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS29")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition29 = 3420,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS30")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition30 = 3421,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS31")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition31 = 3422,

        /// <summary>
        /// Actuator Duty Cycle
        /// </summary>
        [Description("ACT_POS32")]
        [MeasurementType(MeasurementType.Percent)]
        [Units(DataUnits.Percent)]
        [DataType(typeof(byte))]
        [Range(0.0d, 100.0d)]
        [Scale(0.392157f)]
        ActuatorPosition32 = 3423,






    }
}
