CREATE TABLE [MetrixClientConfigurations] (
    [MetrixClientConfigurationId] INT PRIMARY KEY IDENTITY(1,1),
    [ApplicationConfigurationId] INT NOT NULL,
    [ThrottlingPercentageTimes1000] INT NOT NULL,
    [IsMetrixSender] BIT,
    [LastTimeValuesRetrievedFromService] DATETIME,
    [LastTimeRemoteValuesWereUpdated] DATETIME,
    [NumberOfConsecutiveConfigCheckFailures] INT NOT NULL,
    [IsMetrixSendingEnabled] BIT NOT NULL,
    [EndpointName] NVARCHAR(4000),
    [EndpointProtocol] NVARCHAR(4000),
    [QuickBaseEndpointAppId] NVARCHAR(4000),
    [QuickBaseEndpointUserTicket] NVARCHAR(4000),
    [QuickBaseEndpointAppToken] NVARCHAR(4000),
    [SoapWebServiceEndpointUrl] NVARCHAR(4000),
    [SoapWebServiceSoapProtocolVersion] NVARCHAR(4000),
    [MaxBatchSize] BIGINT NOT NULL
)
GO

CREATE TABLE [QueueItems] (
    [QueueItemId] INT PRIMARY KEY IDENTITY(1,1),
    [CreateDate] DATETIME NOT NULL,
    [ProcessedDate] DATETIME,
    [Processed] BIT NOT NULL,
    [Content] NTEXT NOT NULL,
    [AssemblyQualifiedContentType] NVARCHAR(4000) NOT NULL,
    [NumberOfConsecutiveFailedProcessAttempts] INT NOT NULL
)
GO
