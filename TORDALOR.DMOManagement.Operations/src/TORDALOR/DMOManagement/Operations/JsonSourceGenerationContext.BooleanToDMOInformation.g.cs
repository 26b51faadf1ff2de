namespace TORDALOR.DMOManagement.Operations
{
    using global::System;
    using global::System.CodeDom.Compiler;
    using global::System.Collections.Generic;
    using global::System.Collections.Immutable;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Text.Encodings.Web;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Converters;
    using global::System.Text.Json.Serialization.Metadata;

    [JsonSourceGenerationOptions(WriteIndented = true, UseStringEnumConverter = true)]
    [JsonSerializable(typeof(global::TORDALOR.DMOManagement.Operations.RecognitionAutomationSettings))]
    [JsonSerializable(typeof(global::TORDALOR.DMOManagement.Operations.RecognitionClientSettings))]
    [JsonSerializable(typeof(global::TORDALOR.DMOManagement.Operations.RecognitionJobStatusReport))]
    [JsonSerializable(typeof(global::TORDALOR.DMOManagement.Operations.ExecutorRequest))]
    [JsonSerializable(typeof(global::TORDALOR.DMOManagement.Operations.ExecutorResponse))]
    [JsonSerializable(typeof(global::TORDALOR.DMOManagement.Operations.ExecutorResponseAck))]
    [GeneratedCode("System.Text.Json.SourceGeneration", "8.0.10.46610")]
    internal partial class JsonSourceGenerationContext
        : JsonSerializerContext
        , IJsonTypeInfoResolver
    {
        private JsonTypeInfo<bool>? _Boolean;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings>? _ComboBoxHandlingSettings;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings>? _DictationBoxWindowSettings;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.DMOInformation>? _DMOInformation;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.DMOManagementServiceInformation>? _DMOManagementServiceInformation;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.DMOProcessSettings>? _DMOProcessSettings;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.DMOSetupRegistrySettings>? _DMOSetupRegistrySettings;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.ExecutorOperation>? _ExecutorOperation;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.ExecutorRequest>? _ExecutorRequest;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.ExecutorResponse>? _ExecutorResponse;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.ExecutorResponseAck>? _ExecutorResponseAck;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.ExecutorResponseStatus>? _ExecutorResponseStatus;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.JobQueueSettings>? _JobQueueSettings;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.LoginSettings>? _LoginSettings;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.MainWindowSettings>? _MainWindowSettings;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings>? _OptionsWindowSettings;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.RecognitionAutomationSettings>? _RecognitionAutomationSettings;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.RecognitionClientSettings>? _RecognitionClientSettings;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.RecognitionJobData>? _RecognitionJobData;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.RecognitionJobStatus>? _RecognitionJobStatus;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.RecognitionJobStatusReport>? _RecognitionJobStatusReport;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.RecognitionOperationSettings>? _RecognitionOperationSettings;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.StorageRef>? _StorageRef;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.UpdateNotificationWindowSettings>? _UpdateNotificationWindowSettings;
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.WatchdogSettings>? _WatchdogSettings;
        private JsonTypeInfo<global::System.Collections.Generic.IEnumerable<global::TORDALOR.DMOManagement.Operations.DMOSetupRegistrySettings>>? _IEnumerableDMOSetupRegistrySettings;
        private JsonTypeInfo<global::System.Collections.Generic.IEnumerable<string>>? _IEnumerableString;
        private JsonTypeInfo<global::System.DateTime>? _DateTime;
        private JsonTypeInfo<global::System.TimeSpan>? _TimeSpan;
        private JsonTypeInfo<global::System.Version>? _Version;
        private JsonTypeInfo<int>? _Int32;
        private JsonTypeInfo<string>? _String;

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<bool> Boolean => _Boolean ??= (JsonTypeInfo<bool>)Options.GetTypeInfo(typeof(bool));
        private JsonTypeInfo<bool> Create_Boolean(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<bool>(options, out JsonTypeInfo<bool> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<bool>(options, JsonMetadataServices.BooleanConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings> ComboBoxHandlingSettings => _ComboBoxHandlingSettings ??= (JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings>)Options.GetTypeInfo(typeof(global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings));
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings> Create_ComboBoxHandlingSettings(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings>(options, out JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings((global::System.Version)args[0], (global::System.TimeSpan)args[1]),
                    PropertyMetadataInitializer = _ => ComboBoxHandlingSettingsPropInit(options),
                    ConstructorParameterMetadataInitializer = ComboBoxHandlingSettingsCtorParamInit,
                    SerializeHandler = ComboBoxHandlingSettingsSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] ComboBoxHandlingSettingsPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[2];

            var info0 = new JsonPropertyInfoValues<global::System.Version>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings)obj).V2CombinedComboBoxHandlingStartDMOVersion,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "V2CombinedComboBoxHandlingStartDMOVersion",
                JsonPropertyName = null
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo<global::System.Version>(options, info0);

            var info1 = new JsonPropertyInfoValues<global::System.TimeSpan>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings)obj).WaitTimeAfterDropDownOpen,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "WaitTimeAfterDropDownOpen",
                JsonPropertyName = null
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo<global::System.TimeSpan>(options, info1);

            return properties;
        }

        private void ComboBoxHandlingSettingsSerializeHandler(Utf8JsonWriter writer, global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WritePropertyName(PropName_V2CombinedComboBoxHandlingStartDMOVersion);
            JsonSerializer.Serialize(writer, value.V2CombinedComboBoxHandlingStartDMOVersion, Version);
            writer.WritePropertyName(PropName_WaitTimeAfterDropDownOpen);
            JsonSerializer.Serialize(writer, value.WaitTimeAfterDropDownOpen, TimeSpan);

            writer.WriteEndObject();
        }

        private static JsonParameterInfoValues[] ComboBoxHandlingSettingsCtorParamInit() => new JsonParameterInfoValues[]
        {
            new()
            {
                Name = "V2CombinedComboBoxHandlingStartDMOVersion",
                ParameterType = typeof(global::System.Version),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new()
            {
                Name = "WaitTimeAfterDropDownOpen",
                ParameterType = typeof(global::System.TimeSpan),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = default(global::System.TimeSpan)!
            }
        };

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings> DictationBoxWindowSettings => _DictationBoxWindowSettings ??= (JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings>)Options.GetTypeInfo(typeof(global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings));
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings> Create_DictationBoxWindowSettings(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings>(options, out JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings((global::System.TimeSpan)args[0], (global::System.Collections.Generic.IEnumerable<string>)args[1], (global::System.Collections.Generic.IEnumerable<string>)args[2], (global::System.Collections.Generic.IEnumerable<string>)args[3]),
                    PropertyMetadataInitializer = _ => DictationBoxWindowSettingsPropInit(options),
                    ConstructorParameterMetadataInitializer = DictationBoxWindowSettingsCtorParamInit,
                    SerializeHandler = DictationBoxWindowSettingsSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] DictationBoxWindowSettingsPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[4];

            var info0 = new JsonPropertyInfoValues<global::System.TimeSpan>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings)obj).OpenTimeout,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "OpenTimeout",
                JsonPropertyName = null
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo<global::System.TimeSpan>(options, info0);

            var info1 = new JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings)obj).WindowIds,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "WindowIds",
                JsonPropertyName = null
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.IEnumerable<string>>(options, info1);

            var info2 = new JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings)obj).TextControlIds,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TextControlIds",
                JsonPropertyName = null
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.IEnumerable<string>>(options, info2);

            var info3 = new JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings)obj).TransferTextButtonIds,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TransferTextButtonIds",
                JsonPropertyName = null
            };

            properties[3] = JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.IEnumerable<string>>(options, info3);

            return properties;
        }

        private void DictationBoxWindowSettingsSerializeHandler(Utf8JsonWriter writer, global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WritePropertyName(PropName_OpenTimeout);
            JsonSerializer.Serialize(writer, value.OpenTimeout, TimeSpan);
            writer.WritePropertyName(PropName_WindowIds);
            IEnumerableStringSerializeHandler(writer, value.WindowIds);
            writer.WritePropertyName(PropName_TextControlIds);
            IEnumerableStringSerializeHandler(writer, value.TextControlIds);
            writer.WritePropertyName(PropName_TransferTextButtonIds);
            IEnumerableStringSerializeHandler(writer, value.TransferTextButtonIds);

            writer.WriteEndObject();
        }

        private static JsonParameterInfoValues[] DictationBoxWindowSettingsCtorParamInit() => new JsonParameterInfoValues[]
        {
            new()
            {
                Name = "OpenTimeout",
                ParameterType = typeof(global::System.TimeSpan),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = default(global::System.TimeSpan)!
            },
            new()
            {
                Name = "WindowIds",
                ParameterType = typeof(global::System.Collections.Generic.IEnumerable<string>),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new()
            {
                Name = "TextControlIds",
                ParameterType = typeof(global::System.Collections.Generic.IEnumerable<string>),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new()
            {
                Name = "TransferTextButtonIds",
                ParameterType = typeof(global::System.Collections.Generic.IEnumerable<string>),
                Position = 3,
                HasDefaultValue = false,
                DefaultValue = null
            }
        };

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.DMOInformation> DMOInformation => _DMOInformation ??= (JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.DMOInformation>)Options.GetTypeInfo(typeof(global::TORDALOR.DMOManagement.Operations.DMOInformation));
        private JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.DMOInformation> Create_DMOInformation(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TORDALOR.DMOManagement.Operations.DMOInformation>(options, out JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.DMOInformation> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::TORDALOR.DMOManagement.Operations.DMOInformation> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::TORDALOR.DMOManagement.Operations.DMOInformation { ProductVersion = (string)args[0], FileVersion = (string)args[1] },
                    PropertyMetadataInitializer = _ => DMOInformationPropInit(options),
                    ConstructorParameterMetadataInitializer = DMOInformationCtorParamInit,
                    SerializeHandler = DMOInformationSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::TORDALOR.DMOManagement.Operations.DMOInformation>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] DMOInformationPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[4];

            var info0 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.DMOInformation),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.DMOInformation)obj).ProductVersion,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ProductVersion",
                JsonPropertyName = null
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            properties[0].IsRequired = true;

            var info1 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.DMOInformation),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.DMOInformation)obj).FileVersion,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FileVersion",
                JsonPropertyName = null
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, info1);
            properties[1].IsRequired = true;

            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.DMOInformation),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.DMOInformation)obj).Language,
                Setter = static (obj, value) => ((global::TORDALOR.DMOManagement.Operations.DMOInformation)obj).Language = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            var info3 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.DMOInformation),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.DMOInformation)obj).Specialty,
                Setter = static (obj, value) => ((global::TORDALOR.DMOManagement.Operations.DMOInformation)obj).Specialty = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Specialty",
                JsonPropertyName = null
            };

            properties[3] = JsonMetadataServices.CreatePropertyInfo<string>(options, info3);

            return properties;
        }

        private void DMOInformationSerializeHandler(Utf8JsonWriter writer, global::TORDALOR.DMOManagement.Operations.DMOInformation? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WriteString(PropName_ProductVersion, value.ProductVersion);
            writer.WriteString(PropName_FileVersion, value.FileVersion);
            writer.WriteString(PropName_Language, value.Language);
            writer.WriteString(PropName_Specialty, value.Specialty);

            writer.WriteEndObject();
        }

        private static JsonParameterInfoValues[] DMOInformationCtorParamInit() => new JsonParameterInfoValues[]
        {
            new()
            {
                Name = "ProductVersion",
                ParameterType = typeof(string),
                Position = 0
            },
            new()
            {
                Name = "FileVersion",
                ParameterType = typeof(string),
                Position = 1
            }
        };

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.DMOManagementServiceInformation> DMOManagementServiceInformation => _DMOManagementServiceInformation ??= (JsonTypeInfo<global::TORDALOR.DMOManagement.Operations.DMOManagementServiceInformation>)Options.GetTypeInfo(typeof(global::TORDALOR.DMOManagement.Operations.DMOManagementServiceInformation));
    }
}
