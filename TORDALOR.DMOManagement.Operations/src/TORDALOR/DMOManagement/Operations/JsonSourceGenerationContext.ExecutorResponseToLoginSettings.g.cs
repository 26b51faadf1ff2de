using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace TORDALOR.DMOManagement.Operations
{
    internal partial class JsonSourceGenerationContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        private static JsonPropertyInfo[] ExecutorResponsePropInit(JsonSerializerOptions options)
        {
            JsonPropertyInfo[] properties = new JsonPropertyInfo[5];
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<ExecutorResponseStatus>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(ExecutorResponse),
                Converter = null,
                Getter = (object obj) => ((ExecutorResponse)obj).Status,
                Setter = delegate(object _, ExecutorResponseStatus _)
                {
                    throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode.");
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Status",
                JsonPropertyName = null
            });
            properties[0].IsRequired = true;
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<RecognitionJobStatusReport>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(ExecutorResponse),
                Converter = null,
                Getter = (object obj) => ((ExecutorResponse)obj).JobStatusReport,
                Setter = delegate(object _, RecognitionJobStatusReport _)
                {
                    throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode.");
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "JobStatusReport",
                JsonPropertyName = null
            });
            properties[1].IsRequired = true;
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(ExecutorResponse),
                Converter = null,
                Getter = (object obj) => ((ExecutorResponse)obj).Message,
                Setter = delegate(object _, string _)
                {
                    throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode.");
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Message",
                JsonPropertyName = null
            });
            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<DateTime>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(ExecutorResponse),
                Converter = null,
                Getter = (object obj) => ((ExecutorResponse)obj).StartTime,
                Setter = delegate(object _, DateTime _)
                {
                    throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode.");
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "StartTime",
                JsonPropertyName = null
            });
            properties[3].IsRequired = true;
            properties[4] = JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<System.TimeSpan>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(ExecutorResponse),
                Converter = null,
                Getter = (object obj) => ((ExecutorResponse)obj).Duration,
                Setter = delegate(object _, System.TimeSpan _)
                {
                    throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode.");
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Duration",
                JsonPropertyName = null
            });
            properties[4].IsRequired = true;
            return properties;
        }

        private void ExecutorResponseSerializeHandler(Utf8JsonWriter writer, ExecutorResponse value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            writer.WritePropertyName(PropName_Status);
            JsonSerializer.Serialize(writer, value.Status, ExecutorResponseStatus);
            writer.WritePropertyName(PropName_JobStatusReport);
            RecognitionJobStatusReportSerializeHandler(writer, value.JobStatusReport);
            writer.WriteString(PropName_Message, value.Message);
            writer.WriteString(PropName_StartTime, value.StartTime);
            writer.WritePropertyName(PropName_Duration);
            JsonSerializer.Serialize(writer, value.Duration, TimeSpan);
            writer.WriteEndObject();
        }

        private static JsonParameterInfoValues[] ExecutorResponseCtorParamInit()
        {
            return new JsonParameterInfoValues[5]
            {
                new JsonParameterInfoValues
                {
                    Name = "Status",
                    ParameterType = typeof(ExecutorResponseStatus),
                    Position = 0
                },
                new JsonParameterInfoValues
                {
                    Name = "JobStatusReport",
                    ParameterType = typeof(RecognitionJobStatusReport),
                    Position = 1
                },
                new JsonParameterInfoValues
                {
                    Name = "Message",
                    ParameterType = typeof(string),
                    Position = 2
                },
                new JsonParameterInfoValues
                {
                    Name = "StartTime",
                    ParameterType = typeof(DateTime),
                    Position = 3
                },
                new JsonParameterInfoValues
                {
                    Name = "Duration",
                    ParameterType = typeof(System.TimeSpan),
                    Position = 4
                }
            };
        }

        public JsonTypeInfo<ExecutorResponseAck> ExecutorResponseAck => _ExecutorResponseAck ?? (_ExecutorResponseAck = (JsonTypeInfo<ExecutorResponseAck>)(object)Options.GetTypeInfo(typeof(ExecutorResponseAck)));

        private JsonTypeInfo<ExecutorResponseAck> Create_ExecutorResponseAck(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<ExecutorResponseAck>(options, out var jsonTypeInfo))
            {
                JsonObjectInfoValues<ExecutorResponseAck> objectInfo = new JsonObjectInfoValues<ExecutorResponseAck>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = (object[] args) => new ExecutorResponseAck
                    {
                        Ack = (string)args[0]
                    },
                    PropertyMetadataInitializer = (JsonSerializerContext _) => ExecutorResponseAckPropInit(options),
                    ConstructorParameterMetadataInitializer = ExecutorResponseAckCtorParamInit,
                    SerializeHandler = ExecutorResponseAckSerializeHandler
                };
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] ExecutorResponseAckPropInit(JsonSerializerOptions options)
        {
            return new JsonPropertyInfo[1]
            {
                JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ExecutorResponseAck),
                    Converter = null,
                    Getter = (object obj) => ((ExecutorResponseAck)obj).Ack,
                    Setter = delegate(object _, string _)
                    {
                        throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode.");
                    },
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Ack",
                    JsonPropertyName = null
                })
            };
        }

        private void ExecutorResponseAckSerializeHandler(Utf8JsonWriter writer, ExecutorResponseAck value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            writer.WriteString(PropName_Ack, value.Ack);
            writer.WriteEndObject();
        }

        private static JsonParameterInfoValues[] ExecutorResponseAckCtorParamInit()
        {
            return new JsonParameterInfoValues[1]
            {
                new JsonParameterInfoValues
                {
                    Name = "Ack",
                    ParameterType = typeof(string),
                    Position = 0
                }
            };
        }

        public JsonTypeInfo<ExecutorResponseStatus> ExecutorResponseStatus => _ExecutorResponseStatus ?? (_ExecutorResponseStatus = (JsonTypeInfo<ExecutorResponseStatus>)(object)Options.GetTypeInfo(typeof(ExecutorResponseStatus)));

        private JsonTypeInfo<ExecutorResponseStatus> Create_ExecutorResponseStatus(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<ExecutorResponseStatus>(options, out var jsonTypeInfo))
            {
                JsonConverter converter = ExpandConverter(typeof(ExecutorResponseStatus), new JsonStringEnumConverter<ExecutorResponseStatus>(), options, true);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<ExecutorResponseStatus>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<JobQueueSettings> JobQueueSettings => _JobQueueSettings ?? (_JobQueueSettings = (JsonTypeInfo<JobQueueSettings>)(object)Options.GetTypeInfo(typeof(JobQueueSettings)));

        private JsonTypeInfo<JobQueueSettings> Create_JobQueueSettings(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<JobQueueSettings>(options, out var jsonTypeInfo))
            {
                JsonObjectInfoValues<JobQueueSettings> objectInfo = new JsonObjectInfoValues<JobQueueSettings>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = (object[] args) => new JobQueueSettings((System.TimeSpan)args[0], (int)args[1]),
                    PropertyMetadataInitializer = (JsonSerializerContext _) => JobQueueSettingsPropInit(options),
                    ConstructorParameterMetadataInitializer = JobQueueSettingsCtorParamInit,
                    SerializeHandler = JobQueueSettingsSerializeHandler
                };
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] JobQueueSettingsPropInit(JsonSerializerOptions options)
        {
            return new JsonPropertyInfo[2]
            {
                JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<System.TimeSpan>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(JobQueueSettings),
                    Converter = null,
                    Getter = (object obj) => ((JobQueueSettings)obj).WaitTimeBetweenChecks,
                    Setter = delegate(object _, System.TimeSpan _)
                    {
                        throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode.");
                    },
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "WaitTimeBetweenChecks",
                    JsonPropertyName = null
                }),
                JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<int>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(JobQueueSettings),
                    Converter = null,
                    Getter = (object obj) => ((JobQueueSettings)obj).MaxStartCount,
                    Setter = delegate(object _, int _)
                    {
                        throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode.");
                    },
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "MaxStartCount",
                    JsonPropertyName = null
                })
            };
        }

        private void JobQueueSettingsSerializeHandler(Utf8JsonWriter writer, JobQueueSettings value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            writer.WritePropertyName(PropName_WaitTimeBetweenChecks);
            JsonSerializer.Serialize(writer, value.WaitTimeBetweenChecks, TimeSpan);
            writer.WriteNumber(PropName_MaxStartCount, value.MaxStartCount);
            writer.WriteEndObject();
        }

        private static JsonParameterInfoValues[] JobQueueSettingsCtorParamInit()
        {
            return new JsonParameterInfoValues[2]
            {
                new JsonParameterInfoValues
                {
                    Name = "WaitTimeBetweenChecks",
                    ParameterType = typeof(System.TimeSpan),
                    Position = 0,
                    HasDefaultValue = false,
                    DefaultValue = default(System.TimeSpan)
                },
                new JsonParameterInfoValues
                {
                    Name = "MaxStartCount",
                    ParameterType = typeof(int),
                    Position = 1,
                    HasDefaultValue = false,
                    DefaultValue = 0
                }
            };
        }

        public JsonTypeInfo<LoginSettings> LoginSettings => _LoginSettings ?? (_LoginSettings = (JsonTypeInfo<LoginSettings>)(object)Options.GetTypeInfo(typeof(LoginSettings)));

        private JsonTypeInfo<LoginSettings> Create_LoginSettings(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<LoginSettings>(options, out var jsonTypeInfo))
            {
                JsonObjectInfoValues<LoginSettings> objectInfo = new JsonObjectInfoValues<LoginSettings>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = (object[] args) => new LoginSettings((System.TimeSpan)args[0], (IEnumerable<string>)args[1], (IEnumerable<string>)args[2], (IEnumerable<string>)args[3], (IEnumerable<string>)args[4], (IEnumerable<string>)args[5], (IEnumerable<string>)args[6], (System.TimeSpan)args[7], (IEnumerable<string>)args[8], (IEnumerable<string>)args[9], (bool)args[10]),
                    PropertyMetadataInitializer = (JsonSerializerContext _) => LoginSettingsPropInit(options),
                    ConstructorParameterMetadataInitializer = LoginSettingsCtorParamInit,
                    SerializeHandler = LoginSettingsSerializeHandler
                };
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
