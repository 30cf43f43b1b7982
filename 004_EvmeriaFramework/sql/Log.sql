-- The table SqlServerLogWriter writes one row into for each log message.
CREATE TABLE dbo.Log (
    LogId    int IDENTITY(1,1) PRIMARY KEY,
    LoggedAt datetime      NOT NULL,
    MsgType  nvarchar(20)  NOT NULL,
    Message  nvarchar(max) NULL
)
GO
