CREATE TABLE [ClientProfiles] (
    [ClientProfileId] INT PRIMARY KEY IDENTITY(1,1),
    [MetrixSource] NVARCHAR(4000) NOT NULL,
    [NetworkUtcDateTime] DATETIME,
    [LocalUtcDateTime] DATETIME,
    [IsMetrixSendingEnabled] BIT NOT NULL
)
GO

CREATE TABLE [RegisteredApplicationConfigurations] (
    [RegisteredApplicationConfiguration] INT PRIMARY KEY IDENTITY(1,1),
    [ApplicationConfigurationId] INT NOT NULL
)
GO
