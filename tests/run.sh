#!/usr/bin/env bash
# The test command: installs Mono and Xvfb where missing, starts the update server's stand-in (which
# installs MariaDB itself), builds both parts and the library's example, and runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."

missing=()
for package in mono-complete xvfb xauth; do
    dpkg -s "$package" >/dev/null 2>&1 || missing+=("$package")
done
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y "${missing[@]}"
fi

bash stubs/update-server.sh
dotnet build 001_DeviceIDCommon/example/DeviceIdExample.csproj
xvfb-run -a dotnet test tests/Tests.csproj
