using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Welletec.Polynom.Web.Administrator.Data.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "AdministratorUsers",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Uid = table.Column<string>(type: "TEXT", nullable: false),
                    Login = table.Column<string>(type: "TEXT", nullable: false),
                    LoginNormalized = table.Column<string>(type: "TEXT", nullable: false),
                    PasswordHash = table.Column<string>(type: "TEXT", nullable: false),
                    Created = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AdministratorUsers", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "AdministratorRefreshTokens",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Token = table.Column<string>(type: "TEXT", nullable: false),
                    Expires = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                    CreatedByIp = table.Column<string>(type: "TEXT", nullable: true),
                    Revoked = table.Column<DateTime>(type: "TEXT", nullable: true),
                    RevokedByIp = table.Column<string>(type: "TEXT", nullable: true),
                    ReplacedByToken = table.Column<string>(type: "TEXT", nullable: true),
                    UserId = table.Column<long>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AdministratorRefreshTokens", x => x.Id);
                    table.ForeignKey(
                        name: "FK_AdministratorRefreshTokens_AdministratorUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AdministratorUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex(
                name: "IX_AdministratorRefreshTokens_Token",
                table: "AdministratorRefreshTokens",
                column: "Token",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_AdministratorRefreshTokens_UserId",
                table: "AdministratorRefreshTokens",
                column: "UserId");

            migrationBuilder.CreateIndex(
                name: "IX_AdministratorUsers_LoginNormalized",
                table: "AdministratorUsers",
                column: "LoginNormalized",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_AdministratorUsers_Uid",
                table: "AdministratorUsers",
                column: "Uid",
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "AdministratorRefreshTokens");

            migrationBuilder.DropTable(
                name: "AdministratorUsers");
        }
    }
}
