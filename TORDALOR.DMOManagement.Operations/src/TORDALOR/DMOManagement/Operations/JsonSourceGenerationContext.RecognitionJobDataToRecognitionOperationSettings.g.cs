using TORDALOR.DMOManagement.Operations;
using System;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace TORDALOR.DMOManagement.Operations
{
    internal partial class JsonSourceGenerationContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        private static JsonPropertyInfo[] RecognitionJobDataPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[4];

            JsonPropertyInfoValues<string> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionJobData),
                Converter = null,
                Getter = static obj => ((RecognitionJobData)obj).UserName,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "UserName",
                JsonPropertyName = null
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            properties[0].IsRequired = true;

            JsonPropertyInfoValues<StorageRef> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionJobData),
                Converter = null,
                Getter = static obj => ((RecognitionJobData)obj).AudioFileUrl,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "AudioFileUrl",
                JsonPropertyName = null
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<StorageRef>(options, info1);
            properties[1].IsRequired = true;

            JsonPropertyInfoValues<StorageRef> info2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionJobData),
                Converter = null,
                Getter = static obj => ((RecognitionJobData)obj).ResultUrl,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "ResultUrl",
                JsonPropertyName = null
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<StorageRef>(options, info2);
            properties[2].IsRequired = true;

            JsonPropertyInfoValues<string> info3 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionJobData),
                Converter = null,
                Getter = static obj => ((RecognitionJobData)obj).ConfigurationOverrideContent,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "ConfigurationOverrideContent",
                JsonPropertyName = null
            };

            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info3);
            properties[3].IsRequired = true;

            return properties;
        }

        private void RecognitionJobDataSerializeHandler(Utf8JsonWriter writer, RecognitionJobData value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_UserName, value.UserName);

            writer.WritePropertyName(PropName_AudioFileUrl);
            StorageRefSerializeHandler(writer, value.AudioFileUrl);

            writer.WritePropertyName(PropName_ResultUrl);
            StorageRefSerializeHandler(writer, value.ResultUrl);

            writer.WriteString(PropName_ConfigurationOverrideContent, value.ConfigurationOverrideContent);

            writer.WriteEndObject();
        }

        private static JsonParameterInfoValues[] RecognitionJobDataCtorParamInit() => new JsonParameterInfoValues[]
        {
            new()
            {
                Name = "UserName",
                ParameterType = typeof(string),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new()
            {
                Name = "AudioFileUrl",
                ParameterType = typeof(StorageRef),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new()
            {
                Name = "ResultUrl",
                ParameterType = typeof(StorageRef),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new()
            {
                Name = "ConfigurationOverrideContent",
                ParameterType = typeof(string),
                Position = 3,
                HasDefaultValue = false,
                DefaultValue = null
            }
        };
        public JsonTypeInfo<RecognitionJobStatus> RecognitionJobStatus
            => _RecognitionJobStatus ??= (JsonTypeInfo<RecognitionJobStatus>)Options.GetTypeInfo(typeof(RecognitionJobStatus));

        private JsonTypeInfo<RecognitionJobStatus> Create_RecognitionJobStatus(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<RecognitionJobStatus>(options, out JsonTypeInfo<RecognitionJobStatus> jsonTypeInfo))
            {
                JsonConverter converter = ExpandConverter(typeof(RecognitionJobStatus), new JsonStringEnumConverter<RecognitionJobStatus>(), options, true);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<RecognitionJobStatus>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<RecognitionJobStatusReport> RecognitionJobStatusReport
            => _RecognitionJobStatusReport ??= (JsonTypeInfo<RecognitionJobStatusReport>)Options.GetTypeInfo(typeof(RecognitionJobStatusReport));

        private JsonTypeInfo<RecognitionJobStatusReport> Create_RecognitionJobStatusReport(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<RecognitionJobStatusReport>(options, out JsonTypeInfo<RecognitionJobStatusReport> jsonTypeInfo))
            {
                JsonObjectInfoValues<RecognitionJobStatusReport> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new RecognitionJobStatusReport
                    {
                        Status = (RecognitionJobStatus)args[0],
                        Code = (string?)args[1],
                        Message = (string?)args[2],
                        FinishDateTime = (DateTime)args[3],
                        DMO = (DMOInformation)args[4],
                        DMOManagementService = (DMOManagementServiceInformation)args[5]
                    },
                    PropertyMetadataInitializer = _ => RecognitionJobStatusReportPropInit(options),
                    ConstructorParameterMetadataInitializer = RecognitionJobStatusReportCtorParamInit,
                    SerializeHandler = RecognitionJobStatusReportSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<RecognitionJobStatusReport>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] RecognitionJobStatusReportPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[6];

            JsonPropertyInfoValues<RecognitionJobStatus> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionJobStatusReport),
                Converter = null,
                Getter = static obj => ((RecognitionJobStatusReport)obj).Status,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Status",
                JsonPropertyName = null
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<RecognitionJobStatus>(options, info0);
            properties[0].IsRequired = true;
            JsonPropertyInfoValues<string?> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionJobStatusReport),
                Converter = null,
                Getter = static obj => ((RecognitionJobStatusReport)obj).Code,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Code",
                JsonPropertyName = null
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info1);
            properties[1].IsRequired = true;

            JsonPropertyInfoValues<string?> info2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionJobStatusReport),
                Converter = null,
                Getter = static obj => ((RecognitionJobStatusReport)obj).Message,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Message",
                JsonPropertyName = null
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info2);
            properties[2].IsRequired = true;

            JsonPropertyInfoValues<DateTime> info3 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionJobStatusReport),
                Converter = null,
                Getter = static obj => ((RecognitionJobStatusReport)obj).FinishDateTime,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "FinishDateTime",
                JsonPropertyName = null
            };

            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<DateTime>(options, info3);
            properties[3].IsRequired = true;

            JsonPropertyInfoValues<DMOInformation?> info4 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionJobStatusReport),
                Converter = null,
                Getter = static obj => ((RecognitionJobStatusReport)obj).DMO,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "DMO",
                JsonPropertyName = null
            };

            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<DMOInformation>(options, info4);
            JsonPropertyInfoValues<DMOManagementServiceInformation?> info5 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionJobStatusReport),
                Converter = null,
                Getter = static obj => ((RecognitionJobStatusReport)obj).DMOManagementService,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "DMOManagementService",
                JsonPropertyName = null
            };

            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<DMOManagementServiceInformation>(options, info5);
            properties[5].IsRequired = true;

            return properties;
        }

        private void RecognitionJobStatusReportSerializeHandler(Utf8JsonWriter writer, RecognitionJobStatusReport? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WritePropertyName(PropName_Status);
            JsonSerializer.Serialize(writer, value.Status, RecognitionJobStatus);
            writer.WriteString(PropName_Code, value.Code);
            writer.WriteString(PropName_Message, value.Message);
            writer.WriteString(PropName_FinishDateTime, value.FinishDateTime);
            writer.WritePropertyName(PropName_DMO);
            DMOInformationSerializeHandler(writer, value.DMO);
            writer.WritePropertyName(PropName_DMOManagementService);
            DMOManagementServiceInformationSerializeHandler(writer, value.DMOManagementService);
            writer.WriteEndObject();
        }

        private static JsonParameterInfoValues[] RecognitionJobStatusReportCtorParamInit() => new JsonParameterInfoValues[]
{
            new()
            {
                Name = "Status",
                ParameterType = typeof(RecognitionJobStatus),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new()
            {
                Name = "Code",
                ParameterType = typeof(string),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new()
            {
                Name = "Message",
                ParameterType = typeof(string),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new()
            {
                Name = "FinishDateTime",
                ParameterType = typeof(DateTime),
                Position = 3,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new()
            {
                Name = "DMO",
                ParameterType = typeof(DMOInformation),
                Position = 4,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new()
            {
                Name = "DMOManagementService",
                ParameterType = typeof(DMOManagementServiceInformation),
                Position = 5,
                HasDefaultValue = false,
                DefaultValue = null
            }
};
        public JsonTypeInfo<RecognitionOperationSettings> RecognitionOperationSettings
            => _RecognitionOperationSettings ??= (JsonTypeInfo<RecognitionOperationSettings>)Options.GetTypeInfo(typeof(RecognitionOperationSettings));

        private JsonTypeInfo<RecognitionOperationSettings> Create_RecognitionOperationSettings(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<RecognitionOperationSettings>(options, out JsonTypeInfo<RecognitionOperationSettings> jsonTypeInfo))
            {
                JsonObjectInfoValues<RecognitionOperationSettings> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new RecognitionOperationSettings(
                        (TimeSpan)args[0],
                        (TimeSpan)args[1],
                        (bool)args[2],
                        (bool)args[3],
                        (bool)args[4],
                        (TimeSpan)args[5]),
                    PropertyMetadataInitializer = _ => RecognitionOperationSettingsPropInit(options),
                    ConstructorParameterMetadataInitializer = RecognitionOperationSettingsCtorParamInit,
                    SerializeHandler = RecognitionOperationSettingsSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<RecognitionOperationSettings>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] RecognitionOperationSettingsPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[6];

            JsonPropertyInfoValues<TimeSpan> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionOperationSettings),
                Converter = null,
                Getter = static obj => ((RecognitionOperationSettings)obj).WaitTimeAfterStopRecording,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "WaitTimeAfterStopRecording",
                JsonPropertyName = null
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<TimeSpan>(options, info0);

            JsonPropertyInfoValues<TimeSpan> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionOperationSettings),
                Converter = null,
                Getter = static obj => ((RecognitionOperationSettings)obj).WaitTimeAfterTransferText,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "WaitTimeAfterTransferText",
                JsonPropertyName = null
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<TimeSpan>(options, info1);

            JsonPropertyInfoValues<bool> info2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionOperationSettings),
                Converter = null,
                Getter = static obj => ((RecognitionOperationSettings)obj).OverwriteBlob,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "OverwriteBlob",
                JsonPropertyName = null
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info2);

            JsonPropertyInfoValues<bool> info3 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionOperationSettings),
                Converter = null,
                Getter = static obj => ((RecognitionOperationSettings)obj).UseRecognitionTargetWindow,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "UseRecognitionTargetWindow",
                JsonPropertyName = null
            };

            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info3);

            JsonPropertyInfoValues<bool> info4 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionOperationSettings),
                Converter = null,
                Getter = static obj => ((RecognitionOperationSettings)obj).ChangeOptionsUsingOptionsWindow,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "ChangeOptionsUsingOptionsWindow",
                JsonPropertyName = null
            };

            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info4);

            JsonPropertyInfoValues<TimeSpan> info5 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(RecognitionOperationSettings),
                Converter = null,
                Getter = static obj => ((RecognitionOperationSettings)obj).WaitTimeBetweenRecognitionAndRestore,
                Setter = static (obj, value) => throw new System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "WaitTimeBetweenRecognitionAndRestore",
                JsonPropertyName = null
            };

            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<TimeSpan>(options, info5);

            return properties;
        }
    }
}
