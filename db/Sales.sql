-- The Sales database: its one table and a few customers. Runs on SQL Server and on SQLite.
CREATE TABLE Customers (
	CID int NOT NULL PRIMARY KEY,
	FirstName nvarchar(50) NOT NULL,
	LastName nvarchar(50) NOT NULL,
	AcctBalance money NOT NULL
);

INSERT INTO Customers (CID, FirstName, LastName, AcctBalance) VALUES
	(101, 'Maria', 'Lopez', 2500.00),
	(102, 'James', 'Smith', 310.75),
	(103, 'Aisha', 'Khan', 12000.50),
	(104, 'Sean', 'O''Brien', 45.99),
	(105, 'Anna', 'Smith', 800.00),
	(106, 'Tom', 'Becker', 0.00);
